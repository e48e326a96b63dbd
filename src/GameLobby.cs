/*
 * Runs the lobby screen. It switches between an online tab and a stage tab by sliding panels
 * sideways. It paints the heart row, the mission text and a paged grid of stage buttons from
 * values read through SecurePlayerPrefs, and it shows leaderboard data parsed from a network
 * reply. Start sorts the tagged heart objects from left to right, picks the stage page that holds
 * the last unlocked stage, then calls setMode, which also refreshes the stage buttons. The static
 * helpers reach the scene object through the lazily found Instance, so they need a GameLobby in
 * the loaded scene.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;

public class GameLobby : MonoBehaviour
{
    public Text startButtonText;

    public Text missionUpText;
    public Text missionDownText;
    
    public Text groupText;
    public Text deadlineText;

    public GameObject panelOnline_top;
    public GameObject panelOnline_bottom;
    public GameObject panelStage;
    
    public Image tabButtonImage_online;
    public Image tabButtonImage_stage;

    /// <summary>
    /// Must hold at least TOTAL_STAGE_PER_PAGE buttons, each with a Text as its first child,
    /// because updateStageButtons indexes entries 0 to 14 and reads child 0 of each.
    /// </summary>
    public List<Button> stageButtons;
    public Mode currentMode;

    // new mode: stage
    public static int TOTAL_STAGE_PER_PAGE = 15;
    /// <summary>
    /// With 15 stages per page and 2 pages, only stage indices 0 to 29 ever get a button.
    /// </summary>
    public static int TOTAL_STAGE_PAGE = 2;

    List<GameObject> hearts = new List<GameObject>();
    DateTime deadline;
    /// <summary>
    /// One-based page number, kept within 1..TOTAL_STAGE_PAGE by Start and by the next and previous
    /// handlers.
    /// </summary>
    int currentStagePage = 1;

    private static GameLobby instance = null;
    public static GameLobby Instance { 
        get {
            // The scene search runs only while nothing is cached, so later calls reuse the first
            // GameLobby found.
            if(instance == null){
                instance = (GameLobby)FindObjectOfType(typeof(GameLobby));
            }
            return instance;
        }
    }

    private void Start()
    {
        groupText.text = string.Empty;
        deadlineText.text = string.Empty;

        hearts.AddRange( GameObject.FindGameObjectsWithTag("Heart") );
        // Sorting by anchored x puts the leftmost heart first, so hearts fill from the left. The
        // int cast truncates gaps smaller than one unit to 0, and such hearts compare as equal.
        hearts.Sort(delegate(GameObject obj1, GameObject obj2){
            return (int)(obj1.GetComponent<RectTransform>().anchoredPosition.x - obj2.GetComponent<RectTransform>().anchoredPosition.x);
        });
        updateHeartUI();

        int lastUnlockedStage = SecurePlayerPrefs.GetInt(GameConfig.PrefTag_LastUnlockedStage);
        // Example: last unlocked stage 14 gives page 1, 15 gives page 2, and 40 gives page 3,
        // which is clamped to 2.
        currentStagePage = 1 + lastUnlockedStage / TOTAL_STAGE_PER_PAGE;
        if( currentStagePage > TOTAL_STAGE_PAGE ){
            currentStagePage = TOTAL_STAGE_PAGE;
        }

        setMode(Mode.Online);
    }

    /// <summary>
    /// Only x changes; the current y is kept.
    /// </summary>
    private void setRectTransformX(GameObject gameObject, float x){
        gameObject.GetComponent<RectTransform>().anchoredPosition = new Vector2(x, gameObject.GetComponent<RectTransform>().anchoredPosition.y);
    }

    public void setMode(Mode mode){
        currentMode = mode;

        switch( mode ){
        case Mode.Online:
            tabButtonImage_online.sprite = Resources.Load<Sprite>("Images/ui_button_yellow");
            tabButtonImage_stage.sprite = Resources.Load<Sprite>("Images/ui_button_brown");
            break;
        case Mode.Stage:
            tabButtonImage_online.sprite = Resources.Load<Sprite>("Images/ui_button_brown");
            tabButtonImage_stage.sprite = Resources.Load<Sprite>("Images/ui_button_yellow");
            break;
        }

        switch( mode ){
        case Mode.Online:
            // The inactive tab is not disabled. It is moved 3000 units along x, out of view, and
            // moved back to 0 when selected.
            setRectTransformX(panelOnline_top, 0f);
            setRectTransformX(panelOnline_bottom, 0f);
            setRectTransformX(panelStage, 3000f);
            break;
        case Mode.Stage:
            setRectTransformX(panelOnline_top, 3000f);
            setRectTransformX(panelOnline_bottom, 3000f);
            setRectTransformX(panelStage, 0f);
            break;
        }

        // Runs on every mode change, including the first call from Start, so the stage grid always
        // matches the saved unlock state.
        updateStageButtons();
    }

    public void updateStageButtons(){
        int lastUnlockedStage = SecurePlayerPrefs.GetInt(GameConfig.PrefTag_LastUnlockedStage);

        // Page 2 starts at stage index 15.
        int startStage = (currentStagePage-1)*TOTAL_STAGE_PER_PAGE;

        for( int i = 0; i < TOTAL_STAGE_PER_PAGE; i++ ){
            // Declared inside the loop so each lambda captures its own copy; capturing i would
            // make every button use its final value. RemoveAllListeners stops handlers from piling
            // up over repeated refreshes.
            int stageIndex = startStage + i;
            stageButtons[i].onClick.RemoveAllListeners();
            stageButtons[i].onClick.AddListener(() => {
                OnButtonClick_stageStart(stageIndex);
            });
        }

        for( int i = 0; i < TOTAL_STAGE_PER_PAGE; i++ ){
            int stageIndex = startStage + i;
            Sprite buttonSprite;
            Text button_text = stageButtons[i].transform.GetChild(0).GetComponent<Text>();
            // The label is one-based, so stage index 0 shows "1".
            button_text.text = (stageIndex+1).ToString();
            // Stages up to and including the last unlocked one are open. Later ones get the lock
            // sprite, and their number is hidden.
            if( stageIndex <= lastUnlockedStage ){
                buttonSprite = Resources.Load<Sprite>("Images/ui_button_stage");
                button_text.gameObject.SetActive(true);
            }
            else{
                buttonSprite = Resources.Load<Sprite>("Images/ui_button_stageLock");
                button_text.gameObject.SetActive(false);
            }
            stageButtons[i].image.sprite = buttonSprite;
        }
    }

	public void OnButtonClick_stageStart(int stageIndex){
        if( !Manager.checkButtonClickable("Lobby", "btn_stageStart") ) return;

        int lastUnlockedStage = SecurePlayerPrefs.GetInt(GameConfig.PrefTag_LastUnlockedStage);
        // The unlock check is repeated here, so a click on a locked button does nothing.
        if( stageIndex > lastUnlockedStage ) return;

        if( isHeartZero() ){
            MessageBox.show(MultiLanguage.get("msg_lackOfHeart"), MessageBox.Type.OK);
            return;
        }
        
        // Steps run in this order: game-start preprocessing, clearing the peer-wait flag, then
        // preparing the board with this stage's settings.
        Manager.Instance.preprocessGameStart();

        NetworkManager.Instance.isWaitingPeer = false;
        BoardSettings boardSettings = StageData.getStageSettings(stageIndex);
        Manager.Instance.board.prepareGame(boardSettings);
    }

	public static void parseLeaderBoardData(){
        // Expects NetworkManager.jsonFromParse to hold a numeric "groupIndex" and a "groupInfo"
        // list whose items have "nickname", "score" and optionally "recentGibo".
        GameData.groupIndex = (int)NetworkManager.jsonFromParse["groupIndex"].n;
        GameData.groupMemberList.Clear();
        foreach( JSONObject member in NetworkManager.jsonFromParse["groupInfo"].list ){
            GroupMember groupMember = new GroupMember();
            groupMember.nickname = member["nickname"].str;
            groupMember.score = (int)member["score"].n;
            if( member.HasField("recentGibo") ){
                groupMember.recentGibo = member["recentGibo"].str.Replace("\\", string.Empty); // delete escape character
            }
            GameData.groupMemberList.Add(groupMember);

            // The player's own row also overwrites the locally kept score.
            if( groupMember.nickname == GameData.getNickname() ){
                GameData.score = groupMember.score;
            }
		}
        GameData.groupMemberList.Sort(delegate(GroupMember member1, GroupMember member2){
            // Sorts in descending score order; members with scores 10 and 30 end up as 30 first.
            return member2.score - member1.score;
        });
        updateLeaderBoardUI();
    }

    public static void setLeaderBoardDeadline(DateTime _deadline){
        Instance.deadline = _deadline;
        updateLeaderBoardUI();
    }

    /// <summary>
    /// Refreshes hearts, optionally asks the server for leaderboard data, then refreshes the
    /// mission text and the stage buttons.
    /// </summary>
    public static void updateUI(bool isRefreshLeaderBoard = false){
        Instance.updateHeartUI();
        if(isRefreshLeaderBoard){
            refreshLeaderBoard();
        }
        Instance.updateMissionUI();

        Instance.updateStageButtons();
    }

    public static void updateLeaderBoardUI(){
        // FindObjectOfType only returns active objects, so the lobby is switched on for the reload
        // and then set back to its earlier active state.
        bool needInactiveSelf = !Instance.gameObject.activeSelf;
        Instance.gameObject.SetActive(true);
        SimpleTableViewController tableViewController = (SimpleTableViewController)FindObjectOfType(typeof(SimpleTableViewController));
        tableViewController.m_tableView.ReloadData();
        Instance.gameObject.SetActive(!needInactiveSelf);

        Instance.groupText.text = string.Format( MultiLanguage.get("board_groupIndex"), GameData.groupIndex );

        // Example: 2 days 5.5 hours remaining gives TotalDays 2.2 → 2 and TotalHours 53.5 → 53 %
        // 24 = 5. A past deadline gives negative numbers.
        TimeSpan remainTime = Instance.deadline - DateTime.UtcNow;
        int remainDays = (int)remainTime.TotalDays;
        int remainHours = (int)remainTime.TotalHours % 24;
        Instance.deadlineText.text = string.Format( MultiLanguage.get("board_deadline"), remainDays, remainHours );
    }

    public void updateHeartUI(){
        // The first heartCount icons from the left are drawn full and the rest empty. With 3
        // hearts and 5 icons, icons 0 to 2 are full.
        int heartCount = SecurePlayerPrefs.GetInt(GameConfig.PrefTag_Heart);
        for( int i = 0; i < hearts.Count; i++ ){
            Sprite sprite_heart;
            if( i < heartCount ){
                sprite_heart = Resources.Load<Sprite>("Images/heart");
            }
            else{
                sprite_heart = Resources.Load<Sprite>("Images/heartEmpty");
            }
            hearts[i].GetComponent<Image>().sprite = sprite_heart;
        }

        // With no hearts left, the start button offers an ad in exchange for GameConfig.MaxHeart
        // hearts.
        if( heartCount == 0 ){
            startButtonText.text = string.Format( MultiLanguage.get("btn_adForHeart"), GameConfig.MaxHeart );
        }
        else{
            startButtonText.text = MultiLanguage.get("btn_quickStart");
        }
    }

    private void updateMissionUI(){
        // The stored value is a DateTime.ToBinary number kept as decimal text. Int64.Parse throws
        // if that text is not a number.
        string lastMissionUpdateTimeBinary = SecurePlayerPrefs.GetString(GameConfig.PrefTag_MissionUpdateTime);
        long lastMissionUpdateTime = Int64.Parse(lastMissionUpdateTimeBinary);
        DateTime lastMissionUpdateDate = DateTime.FromBinary(lastMissionUpdateTime);
        TimeSpan timeDiff = DateTime.UtcNow - lastMissionUpdateDate;
        
        // If more than 12 hours have passed, a new random mission is saved before the mission
        // values are read below.
        if( timeDiff.TotalHours > 12d ){
            GameData.saveRandomMissionTag();
        }
        
        int winningCount = SecurePlayerPrefs.GetInt(GameConfig.PrefTag_WinningCount);
        MissionTag missionTag = (MissionTag)SecurePlayerPrefs.GetInt(GameConfig.PrefTag_MissionTag);

        missionUpText.text = GameData.getMissionUpString(winningCount);
        missionDownText.text = GameData.getMissionDownString(missionTag);
    }

    // heart //
    public static bool isHeartZero(){
        // Negative counts also count as empty.
        return SecurePlayerPrefs.GetInt( GameConfig.PrefTag_Heart ) <= 0;
    }

    public static void useHeart(){
        DateTime now = DateTime.UtcNow;
        // Keeps the use time as ToBinary text, the same format updateMissionUI parses for its
        // timestamp.
        string lastUseHeartTimeBinary = now.ToBinary().ToString();
        SecurePlayerPrefs.SetString( GameConfig.PrefTag_LastUseHeartTime, lastUseHeartTimeBinary );

        int currentHeart = SecurePlayerPrefs.GetInt( GameConfig.PrefTag_Heart );
        SecurePlayerPrefs.SetInt( GameConfig.PrefTag_Heart, currentHeart-1 );

        // A single save after both writes persists the time and the new count together.
        SecurePlayerPrefs.Save();

        Instance.updateHeartUI();
    }

    public static void refreshLeaderBoard(){
        // Sends nothing until a nickname exists.
        if( GameData.getNickname().Length == 0 ) return;

        Dictionary< string, object > functionParams = new Dictionary< string, object >();
        functionParams.Add("nickname", GameData.getNickname());

        // A pending score increase is sent with its amount as IncreaseScore. With none pending,
        // only general info is requested.
        int needIncreaseScore = SecurePlayerPrefs.GetInt(GameConfig.PrefTag_NeedIncreaseScore);
        if( needIncreaseScore == 0 ){
            NetworkManager.sendPacket(ParseCloudCodeTag.GetGeneralInfo, functionParams);
        }
        else{
            functionParams.Add("amount", needIncreaseScore);
            NetworkManager.sendPacket(ParseCloudCodeTag.IncreaseScore, functionParams);
        }
    }

    // OnButtonClick //
    public void OnButtonClick_Facebook(){
        if( !Manager.checkButtonClickable("Lobby", "btn_Facebook") ) return;
        OnButtonClick_SNS(SNSHelper.Facebook);
    }

    public void OnButtonClick_Twitter(){
        if( !Manager.checkButtonClickable("Lobby", "btn_Twitter") ) return;
        OnButtonClick_SNS(SNSHelper.Twitter);
    }

    public void OnButtonClick_SNS(Soomla.Profile.Provider provider){
        Manager.startAnimationLoading();
        // The first press logs in when not yet logged in. A press while logged in uploads a story.
        // The loading animation starts in both cases.
        if( !SNSHelper.getInstance().IsLoggedIn(provider) ){
            SNSHelper.getInstance().Login(provider);
        }
        else{
            SNSHelper.getInstance().UploadStory(provider);
        }
    }

    public void OnButtonClick_ModeOnline(){
        if( !Manager.checkButtonClickable("Lobby", "btn_ModeOnline") ) return;
        setMode(Mode.Online);
    }
    
    public void OnButtonClick_ModeStage(){
        if( !Manager.checkButtonClickable("Lobby", "btn_ModeStage") ) return;
        setMode(Mode.Stage);
    }

    public void OnButtonClick_StageNext(){
        if( !Manager.checkButtonClickable("Lobby", "btn_StageNext") ) return;

        currentStagePage++;
        // Moving past the last page clamps and shows a message. Moving back before page 1 clamps
        // silently.
        if( currentStagePage > TOTAL_STAGE_PAGE ){
            currentStagePage = TOTAL_STAGE_PAGE;
            MessageBox.show(MultiLanguage.get("msg_waitFor_stageUpdate"), MessageBox.Type.OK);
        }
        updateStageButtons();
    }

    public void OnButtonClick_StagePrev(){
        if( !Manager.checkButtonClickable("Lobby", "btn_StagePrev") ) return;

        currentStagePage--;
        if( currentStagePage < 1 ){
            currentStagePage = 1;
        }
        updateStageButtons();
    }

    public enum Mode {
        Online,
        Stage,
    }
}
