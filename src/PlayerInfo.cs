/*
 * Fills a player-profile panel in two stages: initView sets the title from a group member's
 * nickname and blanks every stat field, and updateView later fills those fields from
 * NetworkManager.jsonFromParse. updateView reads totals, streaks, a ten-slot record of recent
 * results and a rank history, then formats them through MultiLanguage strings. Both are static and
 * reach the UI through Instance, which finds the scene's PlayerInfo component on first use and
 * reuses it afterward.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayerInfo : MonoBehaviour
{
    public UnityEngine.UI.Text textTitle;
    public UnityEngine.UI.Text textTotalWin;
    public UnityEngine.UI.Text textBestScore;
    public UnityEngine.UI.Text textRecentResult;
    public UnityEngine.UI.Text textRecentResultDetail;
    public UnityEngine.UI.Text textBestStraightWins;
    public UnityEngine.UI.Text textCurrentStraightWins;
    public List<UnityEngine.UI.Text> rankHistoryTextList;


    /// <summary>
    /// Cached on first access; it stays null, and later accesses search again, until a PlayerInfo
    /// exists in the scene.
    /// </summary>
    private static PlayerInfo instance = null;
    public static PlayerInfo Instance
    {
        get
        {
            if (instance == null)
                instance = (PlayerInfo)FindObjectOfType(typeof(PlayerInfo));

            return instance;
        }
    }


    public static void initView(GroupMember member)
    {
        Instance.textTitle.text = string.Format(MultiLanguage.get("playerInfo_title"), member.nickname);

        // Cleared so stale values from a previously viewed player are not shown while updateView's
        // data is pending.
        Instance.textTotalWin.text = string.Empty;
        Instance.textBestScore.text = string.Empty;
        Instance.textRecentResult.text = string.Empty;
        Instance.textRecentResultDetail.text = string.Empty;
        Instance.textBestStraightWins.text = string.Empty;
        Instance.textCurrentStraightWins.text = string.Empty;

        foreach (UnityEngine.UI.Text text in Instance.rankHistoryTextList)
        {
            text.text = string.Empty;
        }
    }

    public static void updateView()
    {
        int totalWin = (int)NetworkManager.jsonFromParse["totalWin"].n;
        int bestScore = (int)NetworkManager.jsonFromParse["bestScore"].n;
        string recentResult = NetworkManager.jsonFromParse["recentResult"].str;
        int recentResultIndex = (int)NetworkManager.jsonFromParse["recentResultIndex"].n;
        int bestStraightWins = (int)NetworkManager.jsonFromParse["bestStraightWins"].n;
        int currentStraightWins = (int)NetworkManager.jsonFromParse["currentStraightWins"].n;


        //최근 전적
        int recentResultWinCnt = 0;
        int recentResultLoseCnt = 0;
        // Characters '1' count as wins and '0' as losses; any other character counts as neither.
        foreach (char c in recentResult)
        {
            if (c == '1')
                recentResultWinCnt++;

            if (c == '0')
                recentResultLoseCnt++;
        }

        // Treats recentResult as a ten-slot ring buffer and walks backward from the slot before
        // recentResultIndex, wrapping below 0 to 9, for exactly ten steps. With index 3 it reads
        // slots 2, 1, 0, 9, 8 … 3. The string needs at least ten characters or the indexing
        // throws.
        int count = 0;
        string result = "in → ";
        while (true)
        {
            recentResultIndex--;
            if (recentResultIndex < 0)
                recentResultIndex = 9;

            char _c = recentResult[recentResultIndex];
            if(_c == '1')
            {
                result += "O ";
            }
            else if(_c == '0')
            {
                result += "X ";
            }
            else
            {
                result += "- ";
            }

            ++count;
            if (count == 10)
                break;
        }
        result += "→ out";



        Instance.textTotalWin.text = totalWin.ToString();
        Instance.textBestScore.text = bestScore.ToString();
        
        Instance.textBestStraightWins.text = bestStraightWins.ToString();
        Instance.textCurrentStraightWins.text = currentStraightWins.ToString();


        //최근 전적
        Instance.textRecentResult.text = string.Format(MultiLanguage.get("playerInfo_recentResult"), recentResultWinCnt, recentResultLoseCnt);
        Instance.textRecentResultDetail.text = result;



        //랭킹 히스토리
        foreach (UnityEngine.UI.Text text in Instance.rankHistoryTextList)
        {
            text.text = "no data";
        }

        int index = 0;
        foreach (JSONObject rankObject in NetworkManager.jsonFromParse["rankHistory"].list)
        {
            // History entries beyond the number of text slots are dropped.
            if (index >= Instance.rankHistoryTextList.Count)
                break;

            int rank = (int)rankObject["rank"].n;
            // The parsed timestamp is converted to local time before its year, month and day are
            // shown.
            System.DateTime createdAt = System.DateTime.Parse(rankObject["createdAt"].str);
            createdAt = createdAt.ToLocalTime();
            Instance.rankHistoryTextList[index].text = string.Format(MultiLanguage.get("playerInfo_rankHistory"), rank, createdAt.Year, createdAt.Month, createdAt.Day);

            ++index;
        }
    }
}
