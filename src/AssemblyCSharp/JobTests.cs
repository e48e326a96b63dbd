/*
 * Exercises the game's jobs end to end: each test calls the handlers a tap would call, against the
 * scene Scene.Build makes, then checks shown layers, Text contents, stored prefs and the users in
 * the server's server.json. Helpers such as SignUp, Until, Cloud, Save, Pref and Restart come from
 * the GameTest base and are used as they stand; this class adds ServerUser and Row to read server
 * records and leaderboard cells. Work that finishes later, such as server calls or the opponent's
 * turn, is awaited with Until or a Wait helper before its result is read. The tests find objects
 * by the names and tags Scene gives them.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using NUnit.Framework;
using UnityEngine;
using UnityEngine.UI;

namespace AssemblyCSharp
{
	/// <summary>
	/// One test for each of the game's jobs, through the scene the host builds.
	/// </summary>
	[TestFixture]
	public class JobTests : GameTest
	{
		/// <summary>
		/// Parses the whole file on every call and returns the first user with that nickname. Any
		/// failure to read or parse returns null, so Until conditions built on it stay false
		/// instead of throwing.
		/// </summary>
		JsonObject ServerUser(string nickname)
		{
			try
			{
				JsonObject data = JsonNode.Parse(File.ReadAllText(Path.Combine(dataDir, "server.json"))).AsObject();
				return data["users"].AsArray().Select(u => u.AsObject()).FirstOrDefault(u => (string)u["nickname"] == nickname);
			}
			catch (Exception) { return null; }
		}

		/// <summary>
		/// Single throws unless exactly one cell shows the rank text, which is the number followed
		/// by a dot: rank 2 matches "2.".
		/// </summary>
		static VisibleCounterCell Row(int rank)
		{
			return UnityEngine.Object.FindObjectsOfType<VisibleCounterCell>().Single(c => c.textRank.text == rank + ".");
		}

		/// <summary>Taps the first legal move of player 1's pieces on the board.</summary>
		static void AnyMove()
		{
			// Stops after the first pair found; when player 1 has no legal move, nothing is
			// tapped.
			foreach (MarkerLogic marker in Board.logic.getMarkersForPlayer_active(true))
				foreach (MarkerPosition to in Board.logic.getMovablePositionsFor(marker))
				{
					Move(marker.position.getIndex(), to.getIndex());
					return;
				}
		}

		static void StartQuick()
		{
			Manager.Instance.onClickGameStart();
			Until(() => !NetworkManager.Instance.isWaitingPeer, "the wait for a peer", 0.5f);
			WaitBanner();
		}

		[Test]
		public void StartingTheGame()
		{
			// A first start without a nickname stores the defaults: 3 hearts, the GetScore mission
			// at count 1, and English.
			Assert.AreEqual(3, Pref(GameConfig.PrefTag_Heart));
			Assert.AreEqual((int)MissionTag.GetScore, Pref(GameConfig.PrefTag_MissionTag));
			Assert.AreEqual(1, Pref(GameConfig.PrefTag_MissionCount));
			Assert.AreEqual((int)MultiLanguage.Language.English, Pref(GameConfig.PrefTag_Language));
			Assert.IsTrue(Shown(Manager.LayerType.InputNickname));
			Assert.AreEqual("Group ranking", Text("Text_BoardTitle"));
			Assert.AreEqual("Quick start", Text("Text_GameStart"));
			Assert.AreEqual("Win 3 times (0/3)", Text("Text_MissionUp"));
			Assert.AreEqual("heart", GameObject.FindGameObjectsWithTag("Heart")[2].GetComponent<Image>().sprite.name);
			Assert.AreEqual("Time left: 6 days 23 hours", Text("Text_Deadline"));
			Assert.IsTrue(ADManager.isShowUnityAD);
			Assert.AreEqual("Simple but fun chess game.", SNSHelper.posting_message);
			StringAssert.StartsWith("http://127.0.0.1:", MoveData_ForAI.serverURL);
			Assert.AreEqual("Lobby_background", Manager.Instance.audio.clip.name);
			Assert.AreEqual(0f, Manager.Instance.audio.volume);

			// A later start with a nickname refills hearts used more than 3 hours ago.
			SignUp("Tester");
			Save(GameConfig.PrefTag_Heart, 0);
			SecurePlayerPrefs.SetString(GameConfig.PrefTag_LastUseHeartTime, DateTime.UtcNow.AddHours(-4).ToBinary().ToString());
			SecurePlayerPrefs.Save();
			Restart();
			Assert.IsFalse(Shown(Manager.LayerType.InputNickname));
			Assert.AreEqual(3, Pref(GameConfig.PrefTag_Heart));
		}

		[Test]
		public void SigningUp()
		{
			// A nickname already on the server makes sign-up fail with a message and leaves the
			// nickname layer shown.
			Cloud("setNickname", "nickname", "Taken");
			SignUp("Taken");
			Assert.AreEqual("That nickname is already taken.", Message);
			Assert.IsTrue(Shown(Manager.LayerType.InputNickname));
			Box.onClickOK();

			// A nickname with spaces and Korean letters must come back unchanged from GameData and
			// appear in a leaderboard row.
			SignUp("New 사용자 1");
			Assert.IsFalse(Shown(Manager.LayerType.InputNickname));
			Assert.AreEqual("New 사용자 1", GameData.getNickname());
			Assert.IsTrue(UnityEngine.Object.FindObjectsOfType<VisibleCounterCell>().Any(c => c.textNickname.text == "New 사용자 1"));
		}

		void LogIn(string nickname, string password)
		{
			Type("Text_LoginPassword", password);
			SignUp(nickname);
		}

		[Test]
		public void LoggingIn()
		{
			// Server state: Player1 has a password and stage 5 unlocked, while NoPass has no
			// password. toggleLoginMode turns the nickname layer to logging in, which LogIn then
			// drives.
			Cloud("setNickname", "nickname", "Player1");
			Cloud("setPassword", "nickname", "Player1", "password", "pass1");
			Cloud("setGameResult_stage", "nickname", "Player1", "lastUnlockedStage", 5);
			Cloud("setNickname", "nickname", "NoPass");
			Manager.Instance.toggleLoginMode();

			// Each failure has its own message; the box is dismissed only once, after the third.
			LogIn("Nobody", "pass1");
			Assert.AreEqual("No such nickname.", Message);
			LogIn("NoPass", "pass1");
			Assert.AreEqual("No password has been set for this nickname.", Message);
			LogIn("Player1", "wrong");
			Assert.AreEqual("Wrong password.", Message);
			Box.onClickOK();

			LogIn("Player1", "pass1");
			Assert.IsFalse(Shown(Manager.LayerType.InputNickname));
			Assert.AreEqual("Player1", GameData.getNickname());
			// A successful login copies the server's lastUnlockedStage into the local prefs.
			Assert.AreEqual(5, Pref(GameConfig.PrefTag_LastUnlockedStage));
		}

		[Test]
		public void GroupLeaderBoard()
		{
			// Scores of Top 5, Mid 2 and Me 0 set the order. Only Mid has a Gibo, so only its
			// row's Gibo button image is enabled, and the player's own row is tinted yellow.
			Cloud("setNickname", "nickname", "Top");
			Cloud("increaseScore", "nickname", "Top", "amount", 5);
			Cloud("setNickname", "nickname", "Mid");
			Cloud("increaseScore", "nickname", "Mid", "amount", 2);
			Cloud("setGibo", "nickname", "Mid", "gibo", "{}");
			SignUp("Me");

			Assert.AreEqual("Group 1", Text("Text_Group"));
			Assert.AreEqual("Time left: 6 days 23 hours", Text("Text_Deadline"));
			Assert.AreEqual(new[] { "Top", "Mid", "Me" }, new[] { Row(1), Row(2), Row(3) }.Select(r => r.textNickname.text).ToArray());
			Assert.AreEqual("5", Row(1).textScore.text);
			Assert.AreEqual(new Color(1, 1, 0, 1), Row(3).GetComponent<Image>().color);
			Assert.AreEqual(new[] { false, true, false }, new[] { Row(1), Row(2), Row(3) }.Select(r => r.buttonGibo.image.enabled).ToArray());

			// A pending score increase goes with increaseScore.
			Save(GameConfig.PrefTag_NeedIncreaseScore, 4);
			GameLobby.refreshLeaderBoard();
			WaitServer();
			Assert.AreEqual("Me", Row(2).textNickname.text);
			Assert.AreEqual("4", Row(2).textScore.text);
			Assert.AreEqual(0, Pref(GameConfig.PrefTag_NeedIncreaseScore));
		}

		[Test]
		public void StageGame()
		{
			SignUp("Tester");
			StartStage(1);
			Assert.IsTrue(Shown(Manager.LayerType.Play));
			// Starting a stage spent one heart, taking 3 down to 2.
			Assert.AreEqual(2, Pref(GameConfig.PrefTag_Heart));

			// The square index is y*3+x, as PrintBoard labels it: 4 is (1,1) and 7 is (1,2). The
			// move captures player 2's chick, which lands in player 1's hand as a Chick.
			Move(4, 7);
			Assert.AreEqual(Marker.Type.Chick, Board.logic.inactiveList.Single(m => m.isPlayer1).markerType);
			// After the computer's turn, the last mover is player 2 and its clock is below 120.
			WaitTurn1();
			Assert.IsFalse(Board.lastMovedMarker.isPlayer1);
			Assert.Less(Board.timeRemainingPlayer2, 120f);

			// Clearing stage 1 stores 1 as the last unlocked stage and changes the next stage
			// button's sprite. The server gets the result later, so that last check polls.
			WinOnTime();
			WaitLobby();
			Assert.AreEqual(1, Pref(GameConfig.PrefTag_LastUnlockedStage));
			Assert.AreEqual("ui_button_stage", GameLobby.Instance.stageButtons[1].image.sprite.name);
			Until(() => (int?)ServerUser("Tester")?["lastUnlockedStage"] == 1, "setGameResult_stage");
		}

		[Test]
		public void QuickStartAgainstTheComputer()
		{
			SignUp("Tester");
			// With fewer than 3 stages cleared, quick start is refused and the lobby switches to
			// Stage mode.
			Manager.Instance.onClickGameStart();
			Assert.AreEqual("Clear 3 stages to unlock online matches.", Message);
			Box.onClickOK();
			Assert.AreEqual(GameLobby.Mode.Stage, GameLobby.Instance.currentMode);

			// Port 0 lets the system pick a free port, and the TcpListener is stopped so
			// HttpListener can bind that port. The request is awaited before the restart so the
			// game's move-data post is caught.
			var port = new TcpListener(IPAddress.Loopback, 0);
			port.Start();
			string url = "http://127.0.0.1:" + ((IPEndPoint)port.LocalEndpoint).Port + "/";
			port.Stop();
			using var listener = new HttpListener();
			listener.Prefixes.Add(url);
			listener.Start();
			Task<HttpListenerContext> post = listener.GetContextAsync();
			// moveData_url is set in the game info, which takes effect through the restart.
			SetGameInfo("moveData_url", url);
			Save(GameConfig.PrefTag_LastUnlockedStage, 3);
			Restart();

			Manager.Instance.onClickGameStart();
			// Quick start spends a heart at once and begins waiting for a peer.
			Assert.AreEqual(2, Pref(GameConfig.PrefTag_Heart));
			Assert.IsTrue(NetworkManager.Instance.isWaitingPeer);
			Until(() => !NetworkManager.Instance.isWaitingPeer, "the wait for a peer", 0.5f);
			StringAssert.StartsWith("Tester (0 points)\nVS\n", Text("Text_Match"));
			WaitBanner();
			WaitTurn1();
			AnyMove();
			WinOnTime();
			WaitLobby();

			Assert.AreEqual(1, Pref(GameConfig.PrefTag_WinningCount));
			Assert.AreEqual(1, Pref(GameConfig.PrefTag_StraightWinCount));
			Until(() => ServerUser("Tester")?["recentGibo"] != null && (int?)ServerUser("Tester")?["totalWin"] == 1, "setGameResult and setGibo");
			Until(() => post.IsCompleted, "the move data");
			string form = new StreamReader(post.Result.Request.InputStream).ReadToEnd();
			// The form is URL-encoded: this reads moveData={"hashes1":[, a JSON object whose first
			// key holds an array. isAI is 1 for this game against the computer.
			StringAssert.Contains("moveData=%7B%22hashes1%22%3A%5B", form);
			StringAssert.Contains("isAI=1", form);
			// Closing the response answers the game's request.
			post.Result.Response.Close();
		}

		[Test]
		public void NetworkOpponent()
		{
			PhotonPlayer peer = StartWithPeer();
			// The first value sent with _NotifyPlayerInfo is the player's nickname.
			Assert.AreEqual("Tester", Sent("_NotifyPlayerInfo")[0]);
			StringAssert.EndsWith("Peer (5 points)", Text("Text_Match"));
			WaitBanner();

			Move(2, 5);
			Assert.AreEqual(new object[] { 4, 2, 1 }, Sent("_NotifyPlayerMove").Take(3).ToArray());
			// The peer's chick takes ours; it sends the squares as it sees them.
			Peer("_NotifyPlayerMove", 7, 1, 2, 100f);
			WaitTurn1();
			Assert.IsFalse(Board.logic.markerXY[1, 1].isPlayer1);
			Assert.AreEqual(100f, Board.timeRemainingPlayer2, 0.5f);
			Assert.IsNotNull(Sent("_NotifyAlive"));

			// The peer leaves on its turn: the computer takes over.
			Move(5, 8);
			Engine.SendToAll("OnPhotonPlayerDisconnected", peer);
			WaitTurn1();
			Assert.IsFalse(NetworkManager.isPeerConnected);
			Assert.IsFalse(Board.lastMovedMarker.isPlayer1);
		}

		[Test]
		public void HeartsAndAds()
		{
			SignUp("Tester");
			// With no hearts, the start button offers an ad; pressing it refills to 3 and the
			// label returns to Quick start.
			Save(GameConfig.PrefTag_Heart, 0);
			GameLobby.updateUI();
			Assert.AreEqual("Watch an ad for 3 hearts", Text("Text_GameStart"));
			Manager.Instance.onClickGameStart();
			Assert.AreEqual(3, Pref(GameConfig.PrefTag_Heart));
			Assert.AreEqual("Quick start", Text("Text_GameStart"));

			// With isShowUnityAD off after a restart, starting at 0 hearts still refills to 3.
			SetGameInfo("isShowUnityAD", false);
			Restart();
			Assert.IsFalse(ADManager.isShowUnityAD);
			Save(GameConfig.PrefTag_Heart, 0);
			Manager.Instance.onClickGameStart();
			Assert.AreEqual(3, Pref(GameConfig.PrefTag_Heart));

			// On resume, hearts used over 3 hours ago are refilled.
			Save(GameConfig.PrefTag_Heart, 0);
			SecurePlayerPrefs.SetString(GameConfig.PrefTag_LastUseHeartTime, DateTime.UtcNow.AddHours(-4).ToBinary().ToString());
			GameLobby.updateUI();
			// Pausing and resuming refills hearts last used 4 hours ago, past the 3-hour limit,
			// and updates the button label.
			Engine.Pause(true);
			Engine.Pause(false);
			Assert.AreEqual(3, Pref(GameConfig.PrefTag_Heart));
			Assert.AreEqual("Quick start", Text("Text_GameStart"));
		}

		[Test]
		public void Missions()
		{
			SignUp("Tester");
			// A mission update time 13 hours back makes updateUI move to mission 2, whose lower
			// text is the capture mission.
			SecurePlayerPrefs.SetString(GameConfig.PrefTag_MissionUpdateTime, DateTime.UtcNow.AddHours(-13).ToBinary().ToString());
			GameLobby.updateUI();
			Assert.AreEqual(2, Pref(GameConfig.PrefTag_MissionCount));
			Assert.AreEqual("Capture 4 or more pieces in one game", Text("Text_MissionDown"));

			// The third win raises the pending score; the lobby sends it and shows the popup.
			Save(GameConfig.PrefTag_WinningCount, 2);
			Save(GameConfig.PrefTag_LastUnlockedStage, 3);
			StartQuick();
			WinOnTime();
			WaitLobby();
			WaitServer();
			Assert.AreEqual("Mission complete! Score 0 → 1\n\nWin 3 times (3/3)", Message);
			Assert.AreEqual(0, Pref(GameConfig.PrefTag_NeedIncreaseScore));
			Box.onClickOK();

			// At mission count 8 a met mission asks for a review, which opens the store.
			Save(GameConfig.PrefTag_MissionCount, 7);
			GameLobby.Instance.OnButtonClick_Twitter();
			WaitServer();
			StringAssert.StartsWith("Mission complete! Score 1 → 2", Message);
			Box.onClickOK();
			Assert.AreEqual("If you enjoy the game, please leave a review!", Message);
			Box.onClickOK();
			StringAssert.Contains("open: http://127.0.0.1:8089/store", output.ToString());
		}

		[Test]
		public void GameRecordReplay()
		{
			SignUp("Tester");
			// The first three moves go through MarkerLogic positions; the drop's start of (-1,-1)
			// is a piece from the hand. Times of 110 and 100 show as 01:50 and 01:40.
			var record = new MoveData_ForGibo { isStartPlayer1 = true };
			record.setStartPositionIndex(new MarkerLogic(true, Marker.Type.Chick, new MarkerPosition(1, 1)));
			record.setEndPositionIndex(new MarkerLogic(true, Marker.Type.Chick, new MarkerPosition(1, 2)));
			record.setTime(110);
			record.setStartPositionIndex(new MarkerLogic(false, Marker.Type.Lion, new MarkerPosition(1, 3)));
			record.setEndPositionIndex(new MarkerLogic(false, Marker.Type.Lion, new MarkerPosition(1, 2)));
			record.setTime(100);
			record.setStartPositionIndex(new MarkerLogic(true, Marker.Type.Chick, new MarkerPosition(-1, -1)));
			record.setEndPositionIndex(new MarkerLogic(true, Marker.Type.Chick, new MarkerPosition(1, 1)));
			record.setTime(105);
			// Player 2 drops the chick, takes our elephant with it as a chicken, and our lion takes that.
			foreach (int[] move in new[] { new[] { 12, 3, 95 }, new[] { 2, 5, 104 }, new[] { 3, 0, 90 }, new[] { 1, 0, 103 } })
			{
				record.startPositionIndexList.Add(move[0]);
				record.endPositionIndexList.Add(move[1]);
				record.setTime(move[2]);
			}
			// The record is uploaded, the test waits until the server holds the Gibo, then
			// refreshes so the leaderboard row gets its Gibo button.
			record.sendMoveData();
			Until(() => ServerUser("Tester")?["recentGibo"] != null, "setGibo");
			GameLobby.refreshLeaderBoard();
			WaitServer();

			Row(1).buttonGibo.onClick.Invoke();
			BoardGibo gibo = BoardGibo.Instance;
			Assert.IsTrue(Shown(Manager.LayerType.Gibo));
			Assert.AreEqual("Tester's recent game", Text("Text_GiboTitle"));
			StringAssert.StartsWith(DateTime.Now.ToString("yyyy-MM-dd"), Text("Text_GiboTitleTime"));
			Assert.AreEqual("0 / 7", Text("Text_GiboMoveIndex"));

			gibo.onClickGibo_next();
			Assert.AreEqual("01:50", Text("Text_GiboTimePlayer1"));
			gibo.onClickGibo_next();
			Assert.AreEqual(Marker.Type.Lion, gibo.logic.markerXY[1, 2].markerType);
			Assert.AreEqual("01:40", Text("Text_GiboTimePlayer2"));
			gibo.onClickGibo_next();
			Assert.AreEqual("3 / 7", Text("Text_GiboMoveIndex"));
			Assert.IsTrue(gibo.logic.markerXY[1, 1].isPlayer1);
			Assert.AreEqual(1, gibo.logic.inactiveList.Count);
			// Seven steps forward reach the end, with our lion on (0,0); one step back restores
			// player 2's chicken that it took.
			for (int i = 0; i < 4; i++)
				gibo.onClickGibo_next();
			Assert.AreEqual(Marker.Type.Lion, gibo.logic.markerXY[0, 0].markerType);
			gibo.onClickGibo_prev();
			Assert.AreEqual(Marker.Type.Chicken, gibo.logic.markerXY[0, 0].markerType);
			Assert.IsFalse(gibo.logic.markerXY[0, 0].isPlayer1);

			// Back at the start: 0 / 7, both clocks at 02:00, empty hands and the opening squares.
			for (int i = 0; i < 6; i++)
				gibo.onClickGibo_prev();
			Assert.AreEqual("0 / 7", Text("Text_GiboMoveIndex"));
			Assert.AreEqual("02:00", Text("Text_GiboTimePlayer1"));
			Assert.AreEqual("02:00", Text("Text_GiboTimePlayer2"));
			Assert.AreEqual(0, gibo.logic.inactiveList.Count);
			Assert.IsTrue(gibo.logic.markerXY[1, 1].isPlayer1 && gibo.logic.markerXY[1, 1].markerType == Marker.Type.Chick);
			Assert.IsFalse(gibo.logic.markerXY[1, 2].isPlayer1);
			Assert.AreEqual(Marker.Type.Lion, gibo.logic.markerXY[1, 3].markerType);

			Manager.Instance.onClickGibo_close();
			Assert.IsTrue(Shown(Manager.LayerType.Lobby));
		}

		[Test]
		public void PlayerInfoPanel()
		{
			SignUp("Tester");
			// A win, then a loss: best straight wins is 1 and current straight wins is 0.
			Cloud("setGameResult", "nickname", "Tester", "isWin", 1);
			Cloud("setGameResult", "nickname", "Tester", "isWin", 0);

			Row(1).buttonPlayerInfo.onClick.Invoke();
			Assert.IsTrue(Shown(Manager.LayerType.PlayerInfo));
			Assert.AreEqual("Tester's profile", Text("Text_PlayerInfoTitle"));
			WaitServer();
			Assert.AreEqual("1", Text("Text_TotalWinValue"));
			Assert.AreEqual("0", Text("Text_BestScoreValue"));
			Assert.AreEqual("1 wins 1 losses", Text("Text_RecentResultValue"));
			Assert.AreEqual("in → X O - - - - - - - - → out", Text("Text_RecentResultDetail"));
			Assert.AreEqual("1", Text("Text_BestStraightWinsValue"));
			Assert.AreEqual("0", Text("Text_CurrentStraightWinsValue"));
			Assert.AreEqual("no data", Text("Text_RankHistory0"));

			Manager.Instance.onClickPlayerInfo_close();
			Assert.IsTrue(Shown(Manager.LayerType.Lobby));
		}

		/// <summary>
		/// Labels with fixed texts that SettingsLayer checks in both languages.
		/// </summary>
		static readonly string[] staticTexts = {
			"Text_BoardTitle", "Text_MissionTitle", "Text_MissionMiddle", "Text_Tutorial1", "Text_Tutorial2", "Text_Tutorial3",
			"Text_Tutorial4", "Text_Tutorial5", "Text_settingsLanguage", "Text_settingsSound", "Text_settingsSoundOff",
			"Text_settingsSoundEffectOnly", "Text_settingsSoundOn", "Text_BoardRank", "Text_BoardNickname", "Text_BoardScore",
			"Text_BoardGibo", "Text_giboPrev", "Text_giboNext", "Text_OnlineMatch", "Text_StageMode", "Text_PlayerInfo_TotalWin",
			"Text_PlayerInfo_BestScore", "Text_PlayerInfo_RecentResult", "Text_PlayerInfoTop10", "Text_PlayerInfo_BestStraightWins",
			"Text_PlayerInfo_CurrentStraightWins", "Text_explainNewPassword", "Text_newPassword" };

		static string[] StaticTexts()
		{
			// Find does not see inactive objects, so every layer is shown for the lookup.
			// Afterwards only Layer_Settings stays active, which is the state SettingsLayer reads
			// them in.
			foreach (GameObject layer in Manager.Instance.layerList) layer.SetActive(true);
			string[] shown = staticTexts.Select(Text).ToArray();
			foreach (GameObject layer in Manager.Instance.layerList) layer.SetActive(layer.name == "Layer_Settings");
			return shown;
		}

		[Test]
		public void SettingsLayer()
		{
			SignUp("Tester");
			Settings settings = Settings.Instance;
			settings.onClickSettings_open();
			Assert.IsTrue(Shown(Manager.LayerType.Settings) && !Shown(Manager.LayerType.Lobby));

			// Each label must be non-empty in both languages and must differ between them; the
			// message confirms the switch in Korean.
			string[] english = StaticTexts();
			settings.onClickSettings_korean();
			Assert.AreEqual("언어가 바뀌었습니다.", Message);
			string[] korean = StaticTexts();
			Assert.AreEqual("빠른 시작", GameLobby.Instance.startButtonText.text);
			for (int i = 0; i < staticTexts.Length; i++)
				Assert.IsTrue(english[i].Length > 0 && korean[i].Length > 0 && english[i] != korean[i], staticTexts[i]);
			settings.onClickSettings_english();
			Assert.AreEqual("Group ranking", StaticTexts()[0]);

			// Sound effect only is stored as 1; sound on sets the volume to 1, which the restart
			// keeps.
			settings.onClickSettings_soundEffectOnly();
			Assert.AreEqual(1, Pref(GameConfig.PrefTag_SoundOption));
			settings.onClickSettings_soundOn();
			Assert.AreEqual(1f, settings.audio.volume);
			Restart();
			Assert.AreEqual(1f, Manager.Instance.audio.volume);

			settings = Settings.Instance;
			settings.onClickSettings_open();
			settings.onClickSettings_newPassword();
			Type("Text_NewPasswordInput", "secret1");
			settings.onClickSettings_newPassword_ok();
			WaitServer();
			Assert.AreEqual("Your password has been set.", Message);
			// The new password reached the server: tryLogin with it returns an empty errorMsg.
			Assert.AreEqual("", (string)Cloud("tryLogin", "nickname", "Tester", "password", "secret1")["errorMsg"]);
			settings.onClickSettings_close();
			Assert.IsTrue(Shown(Manager.LayerType.Lobby));
		}

		[Test]
		public void Tutorial()
		{
			Manager.Instance.onClickTutorial_open();
			Assert.IsTrue(Shown(Manager.LayerType.Tutorial) && !Shown(Manager.LayerType.Lobby));
			Assert.AreEqual("Capture the other lion to win.", Text("Text_Tutorial2"));
			Manager.Instance.onClickTutorial_close();
			Assert.IsTrue(Shown(Manager.LayerType.Lobby) && !Shown(Manager.LayerType.Tutorial));
		}

		[Test]
		public void SocialPosting()
		{
			SignUp("Tester");
			// Posting marks IsSNSPostingFinished and completes a mission, so the server score is
			// 1.
			GameLobby.Instance.OnButtonClick_Facebook();
			Assert.IsTrue(SNSHelper.getInstance().IsLoggedIn(SNSHelper.Facebook));
			Assert.AreEqual(1, Pref(GameConfig.PrefTag_IsSNSPostingFinished));
			WaitServer();
			StringAssert.StartsWith("Mission complete! Score 0 → 1", Message);
			Assert.AreEqual(1, (int?)ServerUser("Tester")?["score"]);

			UnityEngine.Object.FindObjectsOfType<ChangeScene>()[0].snsPostTweet("Play with me & win");
			// The tweet text is URL-encoded into the opened link: spaces as + and & as %26.
			StringAssert.Contains("open: http://twitter.com/intent/tweet?text=Play+with+me+%26+win&lang=en", output.ToString());
		}

		[Test]
		public void ForcedUpdate()
		{
			// A forced version one above AppVersion shows the update message; its OK opens the
			// store.
			SetGameInfo("forceVersion_android", GameConfig.AppVersion + 1);
			Restart();
			Assert.AreEqual("A new version is out. Please update.", Message);
			Box.onClickOK();
			StringAssert.Contains("open: http://127.0.0.1:8089/store", output.ToString());
		}
	}
}
