/*
 * Fills one ranked row from the shared group member list, picking a background color, showing
 * rank, nickname and score, and wiring its two buttons to that member.
 */
using UnityEngine;
using UnityEngine.UI;
using Prinovio;

public class VisibleCounterCell : TableViewCell
{
    public Text textRank;
    public Text textNickname;
    public Text textScore;
    public Button buttonGibo;
    public Button buttonPlayerInfo;

    public void SetRowNumber(int rowNumber)
    {
        // rowNumber must be a valid index into GameData.groupMemberList.
        GroupMember member = GameData.groupMemberList[rowNumber];

        // Change background color if myself
        if (member.nickname == GameData.getNickname())
        {
            GetComponent<Image>().color = new Color(1.0f, 1.0f, 0.0f, 1.0f);
        }
        else
        {
            // Other rows alternate white and light grey: even rows white, odd grey.
            if (rowNumber % 2 == 0)
            {
                GetComponent<Image>().color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
            }
            else
            {
                GetComponent<Image>().color = new Color(0.95f, 0.95f, 0.95f, 1.0f);
            }
        }

        // Rank is one-based, so row 0 shows "1.".
        textRank.text = string.Format("{0}.", rowNumber + 1);
        textNickname.text = member.nickname;
        textScore.text = string.Format("{0}", member.score);

        if (member.recentGibo.Length == 0)
        {
            buttonGibo.image.enabled = false;
        }
        else
        {
            buttonGibo.image.enabled = true;

            // Cells are reused, so old listeners are cleared before adding one for this member.
            buttonGibo.onClick.RemoveAllListeners();
            buttonGibo.onClick.AddListener(() => Manager.onClickGibo_show(member));
        }

        // Player info touch
        buttonPlayerInfo.onClick.RemoveAllListeners();
        buttonPlayerInfo.onClick.AddListener(() => Manager.onClickPlayerInfo_show(member));
    }

    public void NotifyBecameVisible()
    {
    }
}
