// The scene that Unity would load: the objects, names, tags, components and inspector fields the
// scripts use. Engine scenes are not written as files; this builds the one scene in code.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static class Scene
{
	/// <summary>
	/// Length given to both MatchAnimation states below.
	/// </summary>
	public const float AnimationLength = 1.5f;

	/// <summary>
	/// Destroys any earlier scene and builds a new one; the Manager is made first, so it starts
	/// before GameLobby.
	/// </summary>
	public static void Build()
	{
		// Build also serves restarts, so the engine's objects, the handler and profile
		// registrations, and the network connection left from an earlier build are cleared before
		// anything new is made.
		Engine.Clear();
		FiveRocksUnity.FiveRocks.ClearHandlers();
		Soomla.Profile.SoomlaProfile.Clear();
		PhotonNetwork.Disconnect();

		// Manager and Settings share this one object together with its AudioSource.
		GameObject settingsObject = new GameObject("SettingsManager");
		Manager manager = settingsObject.AddComponent<Manager>();
		Settings settings = settingsObject.AddComponent<Settings>();
		settingsObject.AddComponent<AudioSource>();
		// One clip is made per AudioClipTag value below Size and named after the tag, so a clip's
		// name is the enum name, such as Lobby_background.
		manager.audioClips = new AudioClip[(int)Manager.AudioClipTag.Size];
		for (int i = 0; i < manager.audioClips.Length; i++)
			manager.audioClips[i] = new AudioClip { name = ((Manager.AudioClipTag)i).ToString() };

		// These objects get no fields set here; they are reached by name or by type.
		new GameObject("AlphaLayer").AddComponent<SpriteRenderer>();
		GameObject network = new GameObject("NetworkManager");
		network.AddComponent<NetworkManager>();
		network.AddComponent<PhotonView>();
		new GameObject("ADManager").AddComponent<ADManager>();
		new GameObject("ChangeScene").AddComponent<ChangeScene>();

		GameObject messageObject = new GameObject("MessageBox");
		MessageBox messageBox = messageObject.AddComponent<MessageBox>();
		// The box starts hidden; Program.Print shows the message only while this Canvas is
		// enabled.
		messageObject.AddComponent<Canvas>().enabled = false;
		Add<Text>("MessageBoxText", messageObject);
		// btn_OK serves the one-button box, and btn_Yes and btn_No serve the two-button one.
		messageBox.button1_OK = Add<Button>("btn_OK", messageObject).gameObject;
		messageBox.button2_OK = Add<Button>("btn_Yes", messageObject).gameObject;
		messageBox.button2_Cancel = Add<Button>("btn_No", messageObject).gameObject;

		GameObject matchObject = new GameObject("MatchAnimation");
		MatchAnimation match = matchObject.AddComponent<MatchAnimation>();
		Animator matchAnimator = matchObject.AddComponent<Animator>();
		// Each state gets its length and a handler name as a plain string, which the compiler does
		// not check against MatchAnimation's methods.
		matchAnimator.SetState("MatchStart", AnimationLength, "OnAnimationEnd_MatchStart");
		matchAnimator.SetState("MatchEnd", AnimationLength, "OnAnimationEnd_MatchEnd");
		match.text = Add<Text>("Text_Match", matchObject);

		// Prefabs wait under an inactive holder, where Find does not see them.
		GameObject prefabs = new GameObject("Prefabs");
		prefabs.SetActive(false);
		// The marker prefab gets a renderer, an animator and one named sprite for each of the six
		// piece kinds.
		Marker markerPrefab = Add<Marker>("Marker", prefabs);
		markerPrefab.gameObject.AddComponent<SpriteRenderer>();
		markerPrefab.gameObject.AddComponent<Animator>();
		markerPrefab.spriteLion = new Sprite { name = "Lion" };
		markerPrefab.spriteElephant = new Sprite { name = "Elephant" };
		markerPrefab.spriteGiraffe = new Sprite { name = "Giraffe" };
		markerPrefab.spriteChick = new Sprite { name = "Chick" };
		markerPrefab.spriteChicken = new Sprite { name = "Chicken" };
		markerPrefab.spriteMonkey = new Sprite { name = "Monkey" };
		// Each leaderboard cell shows rank, nickname and score texts plus two image buttons;
		// JobTests.Row finds a cell by its rank text.
		VisibleCounterCell cellPrefab = Add<VisibleCounterCell>("VisibleCounterCell", prefabs);
		cellPrefab.gameObject.AddComponent<Image>();
		cellPrefab.textRank = Add<Text>("Text_Rank", cellPrefab.gameObject);
		cellPrefab.textNickname = Add<Text>("Text_Nickname", cellPrefab.gameObject);
		cellPrefab.textScore = Add<Text>("Text_Score", cellPrefab.gameObject);
		cellPrefab.buttonGibo = ImageButton("btn_Gibo", cellPrefab.gameObject);
		cellPrefab.buttonPlayerInfo = ImageButton("btn_PlayerInfo", cellPrefab.gameObject);

		// One layer is made per LayerType value below Size, named Layer_ plus the enum name
		// (Layer_Settings, for one). A layer's list index therefore equals its LayerType value,
		// which Program.Print and the tests index by.
		manager.layerList = new List<GameObject>();
		for (int i = 0; i < (int)Manager.LayerType.Size; i++)
			manager.layerList.Add(new GameObject("Layer_" + (Manager.LayerType)i));
		GameObject lobby = manager.layerList[(int)Manager.LayerType.Lobby];
		GameObject play = manager.layerList[(int)Manager.LayerType.Play];
		GameObject login = manager.layerList[(int)Manager.LayerType.InputNickname];
		GameObject settingsLayer = manager.layerList[(int)Manager.LayerType.Settings];
		GameObject giboLayer = manager.layerList[(int)Manager.LayerType.Gibo];
		GameObject infoLayer = manager.layerList[(int)Manager.LayerType.PlayerInfo];
		// Only the lobby starts active.
		foreach (GameObject layer in manager.layerList)
			layer.SetActive(layer == lobby);

		// Lobby
		GameLobby gameLobby = lobby.AddComponent<GameLobby>();
		// Nothing keeps a reference to these labels, so they are reached only by name, as
		// JobTests.StaticTexts does.
		Labels(lobby, "Text_BoardTitle", "Text_MissionTitle", "Text_MissionMiddle", "Text_BoardRank", "Text_BoardNickname",
			"Text_BoardScore", "Text_BoardGibo", "Text_OnlineMatch", "Text_StageMode");
		gameLobby.panelOnline_top = Child("PanelOnline_top", lobby);
		gameLobby.panelOnline_bottom = Child("PanelOnline_bottom", lobby);
		gameLobby.panelStage = Child("PanelStage", lobby);
		// Three Heart-tagged images are placed 100 apart along x: at 0, 100 and 200. The tests
		// read the third by its tag.
		for (int i = 0; i < 3; i++)
		{
			Image heart = Add<Image>("Heart", gameLobby.panelOnline_top);
			heart.gameObject.tag = "Heart";
			heart.GetComponent<RectTransform>().anchoredPosition = new Vector2(100 * i, 0);
		}
		gameLobby.groupText = Add<Text>("Text_Group", gameLobby.panelOnline_top);
		gameLobby.deadlineText = Add<Text>("Text_Deadline", gameLobby.panelOnline_top);
		gameLobby.missionUpText = Add<Text>("Text_MissionUp", gameLobby.panelOnline_top);
		gameLobby.missionDownText = Add<Text>("Text_MissionDown", gameLobby.panelOnline_top);
		// The start label sits on btn_GameStart inside the bottom online panel.
		gameLobby.startButtonText = Add<Text>("Text_GameStart", ImageButton("btn_GameStart", gameLobby.panelOnline_bottom).gameObject);
		gameLobby.tabButtonImage_online = ImageButton("btn_ModeOnline", lobby).image;
		gameLobby.tabButtonImage_stage = ImageButton("btn_ModeStage", lobby).image;
		gameLobby.stageButtons = new List<Button>();
		// All stage buttons share the name btn_Stage, each with a Text_Stage child, so the press
		// command's index is what tells them apart.
		for (int i = 0; i < GameLobby.TOTAL_STAGE_PER_PAGE; i++)
		{
			Button stageButton = ImageButton("btn_Stage", gameLobby.panelStage);
			Add<Text>("Text_Stage", stageButton.gameObject);
			gameLobby.stageButtons.Add(stageButton);
		}
		// The leaderboard's controller gets its TableView and the cell prefab to fill it with.
		GameObject table = Child("LeaderBoard", lobby);
		SimpleTableViewController tableController = table.AddComponent<SimpleTableViewController>();
		tableController.m_tableView = table.AddComponent<Prinovio.TableView>();
		tableController.m_cellPrefab = cellPrefab;

		// Play
		Board board = Add<Board>("Board", play);
		manager.board = board;
		board.markerPrefab = markerPrefab;
		board.selectedIndicator = Child("SelectedIndicator", board.gameObject);
		board.textTimePlayer1 = Add<Text>("Text_TimePlayer1", board.gameObject);
		board.textTimePlayer2 = Add<Text>("Text_TimePlayer2", board.gameObject);
		board.timerPlayer1 = Add<Animator>("TimerPlayer1", board.gameObject);
		board.timerPlayer2 = Add<Animator>("TimerPlayer2", board.gameObject);
		// Eight hand badges go on the play board, against six on the Gibo layer.
		board.markerDoubles = Doubles(board.gameObject, 8);
		board.markerAlphas = new List<Image>();
		// Twelve TileAlpha images, as many as the 3 by 4 squares PrintBoard walks.
		for (int i = 0; i < 12; i++)
			board.markerAlphas.Add(Add<Image>("TileAlpha" + i, board.gameObject));

		// Log in or sign up
		Add<Text>("Text_LoginNickname", login);
		// The password field holds Text_LoginPassword, which JobTests types into before logging
		// in.
		manager.inputFieldPassword = Child("InputFieldPassword", login);
		Add<Text>("Text_LoginPassword", manager.inputFieldPassword);

		Add<Image>("ImageLoading", manager.layerList[(int)Manager.LayerType.Loading]);
		Labels(manager.layerList[(int)Manager.LayerType.Tutorial], "Text_Tutorial1", "Text_Tutorial2", "Text_Tutorial3", "Text_Tutorial4", "Text_Tutorial5");

		// Settings
		Labels(settingsLayer, "Text_settingsLanguage", "Text_settingsSound", "Text_settingsSoundOff", "Text_settingsSoundEffectOnly",
			"Text_settingsSoundOn", "Text_explainNewPassword", "Text_newPassword");
		// layer_mewPassword holds the new-password input Text, which is handed to Settings as
		// text_password.
		settings.layer_mewPassword = Child("Layer_NewPassword", settingsLayer);
		settings.text_password = Add<Text>("Text_NewPasswordInput", settings.layer_mewPassword);

		// Replay
		BoardGibo boardGibo = Add<BoardGibo>("BoardGibo", giboLayer);
		// The Gibo board shares the marker prefab with the play board, but its texts sit on the
		// layer itself rather than under the board object.
		boardGibo.markerPrefab = markerPrefab;
		boardGibo.textTimePlayer1 = Add<Text>("Text_GiboTimePlayer1", giboLayer);
		boardGibo.textTimePlayer2 = Add<Text>("Text_GiboTimePlayer2", giboLayer);
		boardGibo.textTitle = Add<Text>("Text_GiboTitle", giboLayer);
		boardGibo.textTitleTime = Add<Text>("Text_GiboTitleTime", giboLayer);
		boardGibo.textMoveIndex = Add<Text>("Text_GiboMoveIndex", giboLayer);
		boardGibo.markerDoubles = Doubles(giboLayer, 6);
		Labels(giboLayer, "Text_giboPrev", "Text_giboNext");

		// Player info
		PlayerInfo playerInfo = infoLayer.AddComponent<PlayerInfo>();
		Labels(infoLayer, "Text_PlayerInfo_TotalWin", "Text_PlayerInfo_BestScore", "Text_PlayerInfo_RecentResult",
			"Text_PlayerInfoTop10", "Text_PlayerInfo_BestStraightWins", "Text_PlayerInfo_CurrentStraightWins");
		playerInfo.textTitle = Add<Text>("Text_PlayerInfoTitle", infoLayer);
		playerInfo.textTotalWin = Add<Text>("Text_TotalWinValue", infoLayer);
		playerInfo.textBestScore = Add<Text>("Text_BestScoreValue", infoLayer);
		playerInfo.textRecentResult = Add<Text>("Text_RecentResultValue", infoLayer);
		playerInfo.textRecentResultDetail = Add<Text>("Text_RecentResultDetail", infoLayer);
		playerInfo.textBestStraightWins = Add<Text>("Text_BestStraightWinsValue", infoLayer);
		playerInfo.textCurrentStraightWins = Add<Text>("Text_CurrentStraightWinsValue", infoLayer);
		playerInfo.rankHistoryTextList = new List<Text>();
		// Ten rank history texts, Text_RankHistory0 to Text_RankHistory9.
		for (int i = 0; i < 10; i++)
			playerInfo.rankHistoryTextList.Add(Add<Text>("Text_RankHistory" + i, infoLayer));
	}

	/// <summary>
	/// A new object starts as a scene root; parenting puts it under the layer, panel or holder it
	/// belongs to.
	/// </summary>
	static GameObject Child(string name, GameObject parent)
	{
		GameObject go = new GameObject(name);
		go.transform.SetParent(parent.transform);
		return go;
	}

	/// <summary>
	/// Each call makes a new child, so repeated names give separate objects that share the name.
	/// </summary>
	static T Add<T>(string name, GameObject parent) where T : Component, new()
	{
		return Child(name, parent).AddComponent<T>();
	}

	/// <summary>
	/// Adds an Image, which the press command filters on through b.image.enabled; buttons made with
	/// plain Add&lt;Button&gt; get no Image.
	/// </summary>
	static Button ImageButton(string name, GameObject parent)
	{
		Button button = Add<Button>(name, parent);
		button.gameObject.AddComponent<Image>();
		return button;
	}

	static void Labels(GameObject parent, params string[] names)
	{
		foreach (string name in names)
			Add<Text>(name, parent);
	}

	/// <summary>
	/// Badges are named HandBadge0 up to count minus 1 and returned in that order.
	/// </summary>
	static List<GameObject> Doubles(GameObject parent, int count)
	{
		List<GameObject> doubles = new List<GameObject>();
		for (int i = 0; i < count; i++)
			doubles.Add(Add<Image>("HandBadge" + i, parent).gameObject);
		return doubles;
	}
}
