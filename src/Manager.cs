/*
 * Scene-wide controller, reached through the lazily found Instance singleton. Start migrates or
 * seeds saved data, and for returning players it refills hearts. It then localizes the labels,
 * shows the nickname form for new players and starts networking, ads, analytics and sound. Only
 * layerList entries, indexed by LayerType, are switched between screens; the button handlers swap
 * them after passing checkButtonClickable, which blocks input while the Loading layer is active.
 * The static mission flags are set elsewhere, and checkAndShowMissionSuccessPopup turns them into
 * a single popup, then clears them.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Text.RegularExpressions;

public class Manager : MonoBehaviour
{
	/// <summary>
	/// The values index layerList, so the inspector order must match. Size is the count and is not
	/// a layer.
	/// </summary>
	public enum LayerType
	{
		Lobby
		, Play
		, InputNickname
		, Loading
		, Tutorial
		, Settings
		, Gibo
		, PlayerInfo
		
		, Size
	};
	/// <summary>
	/// The values index audioClips in the same way. The two background tags go to this object's
	/// AudioSource; the others play as one-shots.
	/// </summary>
	public enum AudioClipTag
	{
		Lobby_background
		, Play_background
		, ButtonClick1
		, Play_markerDown
		
		, Size
	};

	public List<GameObject> layerList;
	public Board board;
	
	/// <summary>
	/// -1 means nothing is pending; a value of 0 or more holds the MissionTag of a completed
	/// mission to announce.
	/// </summary>
	public static int showMissionDownSuccess = -1;
	public static bool isShowMissionUpSuccess = false;
	public AudioClip[] audioClips;

	public GameObject inputFieldPassword;
	
	private static Manager instance;
	/// <summary>
	/// Caches the first Manager found. While none exists it returns null and searches again on the
	/// next access.
	/// </summary>
	public static Manager Instance
	{
		get {
			if (instance == null) {
				instance = FindObjectOfType (typeof(Manager)) as Manager;
			}
			return instance;
		}
	}

	// Use this for initialization
	void Start ()
	{
		// If data exists under the hashed nickname key but GameData reports no nickname,
		// convert_old_version runs before any other saved value is read.
		string key = SecurePlayerPrefs.GenerateMD5( GameConfig.PrefTag_Nickname );
		if(PlayerPrefs.HasKey( key ) && GameData.getNickname().Length == 0)
		{
			// 이전 버전 데이터값 변환
			SecurePlayerPrefs.convert_old_version();
		}
		
		foreach (var item in layerList)
			item.SetActive(false);
		// Every layer is hidden first, so only the Lobby is visible after startup.
		layerList[(int)LayerType.Lobby].SetActive(true);
		
		setAlphaLayerVisible(false);
		
		// An empty nickname is treated as a first run: defaults are written and then saved once
		// with Save.
		if (GameData.getNickname().Length == 0) 
		{
			// 게임 데이터 초기화
			SecurePlayerPrefs.SetInt( GameConfig.PrefTag_Heart, GameConfig.MaxHeart );
			SecurePlayerPrefs.SetInt( GameConfig.PrefTag_WinningCount, 0 );
			SecurePlayerPrefs.SetInt( GameConfig.PrefTag_NeedIncreaseScore, 0 );
			
			// 미션 관련
			SecurePlayerPrefs.SetInt( GameConfig.PrefTag_MissionTag, (int)MissionTag.GetScore );
			SecurePlayerPrefs.SetInt( GameConfig.PrefTag_MissionCount, 1 );
			
			SecurePlayerPrefs.SetInt (GameConfig.PrefTag_StraightLoseCount, 0);
			
			// 언어
			if(Application.systemLanguage == SystemLanguage.Korean)
				SecurePlayerPrefs.SetInt (GameConfig.PrefTag_Language, (int)MultiLanguage.Language.Korean);
			else
				SecurePlayerPrefs.SetInt (GameConfig.PrefTag_Language, (int)MultiLanguage.Language.English);
			
			
			// 미션 업데이트
			System.DateTime currDateTime = System.DateTime.UtcNow;
			// Stored as the ToBinary value in text form. checkHeartCharge reads its own time key
			// back the same way, with long.TryParse and FromBinary.
			long temp = currDateTime.ToBinary();
			SecurePlayerPrefs.SetString( GameConfig.PrefTag_MissionUpdateTime, temp.ToString() );
			
			// SNS
			SecurePlayerPrefs.SetInt (GameConfig.PrefTag_IsSNSPostingFinished, 0);
			
			// settings
			SecurePlayerPrefs.SetInt( GameConfig.PrefTag_SoundOption, (int)SoundOptionTag.None );
			
			SecurePlayerPrefs.SetInt( GameConfig.PrefTag_LastUnlockedStage, 0 );
			SecurePlayerPrefs.SetInt( GameConfig.PrefTag_StraightWinCount, 0 );
			
			SecurePlayerPrefs.Save();
		}
		else
		{
			// 하트 충전 체크
			checkHeartCharge();
		}
		
		
		// Must come before setStaticTexts, which fetches every label through MultiLanguage.get; on
		// a first run the language pref is written just above.
		MultiLanguage.initialize();
		GlobalFunction.setStaticTexts();
		
		
		if (GameData.getNickname().Length == 0) 
		{
			showLogin();
		} 
		else 
		{
			layerList[(int)LayerType.InputNickname].SetActive(false);
		}
		
		GameLobby.updateUI(true);
		SNSHelper.getInstance().Initialize();
		
		
		NetworkManager.sendPacket( ParseObjectTag.GameInfo );
		
		// 유료 AD
		ADManager.initialize();
		
		// One handler serves both events. It shows content only when HasPlacementContent is true,
		// so the "none" event usually has no visible effect.
		FiveRocksUnity.FiveRocks.OnPlacementContentReady += OnFiveRocksPopup;
		FiveRocksUnity.FiveRocks.OnPlacementContentNone += OnFiveRocksPopup;
		
		if(GameData.getNickname().Length > 0)
			FiveRocksUnity.FiveRocks.SetUserId( GameData.getNickname() );
		
		
		Player_SuperAI.loadMoveData();
		
		// BGM 출력
		playSound( AudioClipTag.Lobby_background );
		
		// 설정값에 따라, 볼륨 조절
		SoundOptionTag soundOption = (SoundOptionTag)SecurePlayerPrefs.GetInt( GameConfig.PrefTag_SoundOption );
		// A new player has None saved, so both volumes start at 0. A value outside these three
		// cases leaves both volumes as they are.
		switch (soundOption)
		{
		case SoundOptionTag.All:
			audio.volume = 1f;
			Settings.Instance.effectVolumn = 1f;
			break;
		case SoundOptionTag.EffectOnly:
			audio.volume = 0f;
			Settings.Instance.effectVolumn = 1f;
			break;
		case SoundOptionTag.None:
			audio.volume = 0f;
			Settings.Instance.effectVolumn = 0f;
			break;
		}
	}
	
	void OnApplicationPause(bool isPause)
	{
		// Runs only on resume; the lobby heart display is refreshed only if hearts were refilled
		// and a GameLobby exists.
		if(isPause == false)
		{
			// 하트 충전 체크
			if(checkHeartCharge() && GameLobby.Instance != null)
			{
				GameLobby.Instance.updateHeartUI();
			}
			
		}
	}
	
	public static void playSound( AudioClipTag clipTag )
	{
		// Background tags replace and restart the clip on Manager's AudioSource, so only one
		// background track plays at a time. Other tags play at the origin at
		// Settings.effectVolumn.
		switch (clipTag)
		{
		case AudioClipTag.Lobby_background:
		case AudioClipTag.Play_background:
		{
			Instance.audio.clip = Instance.audioClips[(int)clipTag];
			Instance.audio.Play();
		}
			break;
		default:
			AudioSource.PlayClipAtPoint( Instance.audioClips[(int)clipTag], Vector3.zero, Settings.Instance.effectVolumn );
			break;
		}
	}
	
	// 하트 충전 체크
	private bool checkHeartCharge()
	{
		string lastUseHeartTime_original = SecurePlayerPrefs.GetString( GameConfig.PrefTag_LastUseHeartTime );
		
		long temp;
		// A missing or non-numeric value leaves temp at 0, which FromBinary reads as tick 0. The
		// elapsed time is then huge, so hearts are refilled.
		long.TryParse (lastUseHeartTime_original, out temp);
		var lastUseHeartTime = System.DateTime.FromBinary(temp);
		
		System.TimeSpan elapsedTs = System.DateTime.UtcNow - lastUseHeartTime;
		
		var chargeHour = 3;
		// The comparison is strictly greater than three hours: 2h59m returns false and 3h01m
		// returns true. A refill always goes straight to MaxHeart, with nothing in between.
		if(elapsedTs.TotalHours > chargeHour)
		{
			SecurePlayerPrefs.SetInt( GameConfig.PrefTag_Heart, GameConfig.MaxHeart );
			SecurePlayerPrefs.Save();
			
			return true;
		}
		return false;
	}
	
	public static void stopSound()
	{
		Instance.audio.Stop();
	}
	
	private void OnFiveRocksPopup(string placement)
	{
		if(FiveRocksUnity.FiveRocks.HasPlacementContent(placement))
		{
			FiveRocksUnity.FiveRocks.ShowPlacementContent(placement);
		}
	}
	
	void Update()
	{
		// Rotates by a fixed 1.5 degrees each frame, so the speed depends on frame rate; at 60 fps
		// that is 90 degrees per second.
		if( isLoadAnimating() )
		{
			RectTransform rt = GameObject.Find( "ImageLoading" ).GetComponent< RectTransform >();
			rt.Rotate( 0, 0, -1.5f );
		}
	}
	
	public static void checkAndShowMissionSuccessPopup()
	{
		if( isShowMissionUpSuccess || showMissionDownSuccess >= 0 )
		{
			if( isShowMissionUpSuccess )
				FiveRocksUnity.FiveRocks.TrackEvent("Lobby", "ShowMissionSuccessPopup_missionUp");
			if( showMissionDownSuccess >= 0 )
				FiveRocksUnity.FiveRocks.TrackEvent("Lobby", "ShowMissionSuccessPopup_missionDown");
			
			string missionUpText = string.Empty;
			string missionDownText = string.Empty;
			// Counts the missions being announced (0–2). The message shows the score before and
			// after them: with score 10 and both flags set, it shows 8 and 10.
			int maxTag = 0;
			if( isShowMissionUpSuccess )
			{
				missionUpText = GameData.getMissionUpString( GameConfig.TotalWinningForPoint );
				maxTag ++;
			}
			if( showMissionDownSuccess >= 0 )
			{
				missionDownText = GameData.getMissionDownString( (MissionTag)showMissionDownSuccess );
				maxTag ++;
			}
			
			string message = string.Format( MultiLanguage.get ("msg_completeMission"), GameData.score - maxTag, GameData.score  );
			if ( missionUpText.Length > 0 && missionDownText.Length > 0 )
			{
				message += string.Format( "{0}\n\n{1}", missionUpText, missionDownText );
			}
			else if( missionUpText.Length > 0 )
			{
				message += string.Format( "{0}", missionUpText );
			}
			else if (missionDownText.Length > 0 )
			{
				message += string.Format( "{0}", missionDownText );
			}
			
			MessageBox.show( message, MessageBox.Type.OK );
			
			// The follow-up review check is attached only when a mission-down success was shown.
			// Clearing both flags below means each success is announced once.
			if( showMissionDownSuccess >= 0 )
				MessageBox.callbackOK = onClickMissionSuccessOK;
			
			isShowMissionUpSuccess = false;
			showMissionDownSuccess = -1;
		}
	}
	
	static void onClickMissionSuccessOK()
	{
		playSound( AudioClipTag.ButtonClick1 );
		
		int missionCount = SecurePlayerPrefs.GetInt( GameConfig.PrefTag_MissionCount );
		// The review prompt appears only when the saved mission count is exactly 8 at the moment
		// OK is clicked.
		if( missionCount == 8 )
		{
			MessageBox.show( MultiLanguage.get( "msg_review" ), MessageBox.Type.YesNo );
			MessageBox.callbackOK = GlobalFunction.goToMarketForReview;
		}
	}
	
	// 게임 끝났을때, 메세지 보내고 하는 등..
	public static void onGameFinished(bool isStageMode)
	{
		Manager.playSound( AudioClipTag.Lobby_background );
		
		Instance.layerList[(int)LayerType.Play].SetActive(false);
		Instance.layerList[(int)LayerType.Lobby].SetActive(true);
		
		NetworkManager.NotifyGameOver();
		
		// Passes true for online games and false for stage games.
		GameLobby.updateUI( !isStageMode );
	}
	
	public void showLogin()
	{
		layerList[(int)LayerType.InputNickname].SetActive(true);
		// The nickname form always opens in sign-up form, with the password field hidden.
		// toggleLoginMode flips that field, and onClickLogin_OK reads its activeSelf to choose
		// between login and sign-up.
		inputFieldPassword.SetActive(false);
	}
	
	// 스위치 로그인
	public void toggleLoginMode()
	{
		inputFieldPassword.SetActive(!inputFieldPassword.activeSelf);
	}
	
	public void onClickLogin_OK()
	{
		if( Manager.checkButtonClickable( "Lobby", "btn_NicknameOK" ) == false )
			return;
		
		bool isLogin = inputFieldPassword.activeSelf;
		
		string nickname = GameObject.Find( "Text_LoginNickname" ).GetComponent< Text >().text;
		// Allowed length is 2 to 12 characters inclusive: "A" is rejected and a 12-character name
		// passes.
		if( nickname.Length < 2 )
		{
			MessageBox.show( string.Format( MultiLanguage.get( "msg_tooShortNickname" ), 2 ), MessageBox.Type.OK );
			return;
		}
		else if( nickname.Length > 12 )
		{
			MessageBox.show( string.Format( MultiLanguage.get( "msg_tooLongNickname" ), 12 ), MessageBox.Type.OK );
			return;
		}
		
		// Accepts only ASCII letters, digits, Hangul syllables in the 가–힣 range, and spaces.
		Regex rx = new Regex("^[a-zA-Z0-9가-힣 ]*$");
		if( !rx.IsMatch(nickname) )
		{
			MessageBox.show( string.Format( MultiLanguage.get( "msg_noSpecialCharacter" ) ), MessageBox.Type.OK );
			return;
		}
		
		if(isLogin)
		{
			// 로그인
			string password = GameObject.Find( "Text_LoginPassword" ).GetComponent< Text >().text;
			
			Dictionary<string, object> functionParams = new Dictionary<string, object>();
			functionParams.Add("nickname", nickname);
			functionParams.Add("password", password);
			
			// Login sends the nickname and password; the sign-up branch below sends only the
			// nickname. NetworkManager handles the replies.
			NetworkManager.sendPacket( ParseCloudCodeTag.TryLogin, functionParams );
		}
		else
		{
			// 회원가입
			Dictionary<string, object> functionParams = new Dictionary<string, object>();
			functionParams.Add("nickname", nickname);
			NetworkManager.sendPacket( ParseCloudCodeTag.SetNickname, functionParams );
		}
	}
	
	public void preprocessGameStart()
	{
		// Spends a heart before the Play layer is shown.
		GameLobby.useHeart();
		stopSound();
		
		layerList[(int)LayerType.Lobby].SetActive(false);
		layerList[(int)LayerType.Play].SetActive(true);
	}
	
	public void onClickGoToStageMode()
	{
		GameLobby.Instance.setMode( GameLobby.Mode.Stage );
	}
	
	public void onClickGameStart() 
	{
		if ( Manager.checkButtonClickable( "Lobby", "btn_GameStart" ) == false )
			return;
		
		// 하트 개수로 플레이 여부 체크
		if( GameLobby.isHeartZero() )
		{
			// AD 요청
			FiveRocksUnity.FiveRocks.TrackEvent("Lobby", "btn_RequestAD");
			// With no hearts left, an ad is requested and no game starts.
			ADManager.show();
		}
		else
		{
			// 저장되어있는, 마지막 켜져있는 스테이지로 들어가도록
			int nLastStage = SecurePlayerPrefs.GetInt( GameConfig.PrefTag_LastUnlockedStage );
			if(GameLobby.Instance.currentMode == GameLobby.Mode.Stage)
			{
				int maxStage = GameLobby.TOTAL_STAGE_PER_PAGE * GameLobby.TOTAL_STAGE_PAGE;
				// Clamps the saved stage to the last valid index. For example, if
				// TOTAL_STAGE_PER_PAGE * TOTAL_STAGE_PAGE is 20, a stored value of 20 or more
				// becomes 19.
				if(nLastStage >= maxStage)
					nLastStage = maxStage-1;
				
				GameLobby.Instance.OnButtonClick_stageStart( nLastStage );
			}
			else
			{
				// 일반모드
				
				if(nLastStage < 3)
				{
					// 3개 이상 클리어해야 가능
					MessageBox.show( MultiLanguage.get( "msg_onlineLocked" ), MessageBox.Type.OK );
					MessageBox.callbackOK = onClickGoToStageMode;
					return;
				}
				
				preprocessGameStart();
				
				BoardSettings boardSetting = new BoardSettings();
				boardSetting.isStageMode = false;
				boardSetting.setDefaultMarkerLogics(true);
				boardSetting.setDefaultMarkerLogics(false);
				// Random.Range(0, 100) yields 0–99, and exactly 50 of those values are below 50,
				// so either side starts with equal odds.
				boardSetting.isTurnPlayer1 = Random.Range (0, 100) < 50 ? true : false;
				boardSetting.setMaxTime(true);
				boardSetting.setMaxTime(false);
				
				// Called before prepareGame builds the board from these settings.
				NetworkManager.WaitForPeer();
				
				board.prepareGame( boardSetting );
			}
		}
	}

	public static void startAnimationLoading()
	{
		Instance.layerList[(int)LayerType.Loading].SetActive(true);
	}
	
	public static void stopAnimationLoading()
	{
		Instance.layerList[(int)LayerType.Loading].SetActive(false);
	}
	
	public static bool isLoadAnimating()
	{
		// The loading state is just the Loading layer's activeSelf; checkButtonClickable and
		// Update both read it.
		return Instance.layerList[(int)LayerType.Loading].activeSelf;
	}
	
	public static void setAlphaLayerVisible( bool isVisible )
	{
		// GameObject.Find needs AlphaLayer to be active when this runs.
		GameObject.Find( "AlphaLayer" ).renderer.enabled = isVisible;
	}
	
	public void onClickTutorial_open()
	{
		if ( Manager.checkButtonClickable( "Lobby", "btn_openTutorial" ) == false )
			return;
		
		layerList[(int)LayerType.Lobby].SetActive(false);
		layerList[(int)LayerType.Tutorial].SetActive(true);
	}
	
	public void onClickTutorial_close()
	{
		if ( Manager.checkButtonClickable() == false )
			return;
		
		layerList[(int)LayerType.Lobby].SetActive(true);
		layerList[(int)LayerType.Tutorial].SetActive(false);
	}

	public static bool checkButtonClickable( string buttonNameMain = "", string buttonNameSub = "" )
	{
		// While loading, the click is rejected with no sound and no tracking.
		if( isLoadAnimating() )
			return false;
		
		// The event is tracked only when both names are given. The close handlers pass none, so
		// they only play the click sound.
		if ( buttonNameMain.Length > 0 && buttonNameSub.Length > 0 ) 
		{
			FiveRocksUnity.FiveRocks.TrackEvent(buttonNameMain, buttonNameSub);
		}
		
		playSound( AudioClipTag.ButtonClick1 );
		
		return true;
	}
	
	// for gibo
	
	
	/// <summary>
	/// 기보뷰 열때.
	/// </summary>
	/// <param name="member">Member.</param>
	public static void onClickGibo_show( GroupMember member )
	{
		// Checked before checkButtonClickable, so clicking a member with no record gives no sound
		// and no tracking.
		if ( member.recentGibo.Length == 0 )
			return;
		
		if( Manager.checkButtonClickable( "Lobby", "btn_showGibo" ) == false )
			return;
		
		Instance.layerList[(int)LayerType.Lobby].SetActive(false);
		Instance.layerList[(int)LayerType.Gibo].SetActive(true);
		
		BoardGibo.Instance.prepareGame(member);
	}
	
	/// <summary>
	/// 기보뷰 닫을때.
	/// </summary>
	public void onClickGibo_close()
	{
		if ( Manager.checkButtonClickable() == false )
			return;
		
		layerList[(int)LayerType.Lobby].SetActive(true);
		layerList[(int)LayerType.Gibo].SetActive(false);
	}
	
	// for PlayerInfo
	/// <summary>
	/// 유저 정보창 닫기.
	/// </summary>
	public void onClickPlayerInfo_close()
	{
		if ( Manager.checkButtonClickable() == false )
			return;
		
		layerList[(int)LayerType.Lobby].SetActive(true);
		layerList[(int)LayerType.PlayerInfo].SetActive(false);
	}
	
	/// <summary>
	/// 유저 정보창 show.
	/// </summary>
	/// <param name="member">Member.</param>
	public static void onClickPlayerInfo_show( GroupMember member )
	{
		if( Manager.checkButtonClickable( "Lobby", "btn_showPlayerInfo" ) == false )
			return;
		
		// The layer switches and initView fills it from member right away; the server reply to
		// GetPlayerInfo arrives later.
		Instance.layerList[(int)LayerType.Lobby].SetActive(false);
		Instance.layerList[(int)LayerType.PlayerInfo].SetActive(true);
		
		// 서버 요청
		Dictionary< string, object > functionParams = new Dictionary< string, object >();
		functionParams.Add ("nickname", member.nickname);
		NetworkManager.sendPacket( ParseCloudCodeTag.GetPlayerInfo, functionParams );
		
		PlayerInfo.initView(member);
	}
	
}
