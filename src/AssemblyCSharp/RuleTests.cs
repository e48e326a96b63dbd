/*
 * Each test here starts on GameTest's fresh data folder and built scene, then calls the game's own
 * handlers, board methods and saved-preference calls directly, and checks message texts, shown
 * layers and stored values. Where a test needs a state the interface does not reach, it sets
 * private fields by reflection, such as the pause time or the second player. Tests that wait on
 * the server, the computer or a banner run frames through Until. The peer test calls
 * NetworkManager's RPC handlers by name and reads what was sent back from the outbox.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using NUnit.Framework;
using UnityEngine;

namespace AssemblyCSharp
{
	/// <summary>
	/// The rules, branches and error paths that the jobs rest on.
	/// </summary>
	[TestFixture]
	public class RuleTests : GameTest
	{
		[Test]
		public void NicknameAndPasswordChecks()
		{
			// Each SignUp types the name and presses OK, and the box text is read after the server
			// wait. The names tried sit just outside the 2 to 12 limits (1 and 13 characters), and
			// then break the character rule.
			SignUp("A");
			Assert.AreEqual("Nicknames must be at least 2 characters long.", Message);
			SignUp("ABCDEFGHIJKLM");
			Assert.AreEqual("Nicknames may be at most 12 characters long.", Message);
			SignUp("bad!");
			Assert.AreEqual("Nicknames may hold only letters, digits, Hangul and spaces.", Message);
			// Every refused name leaves the nickname layer showing, so the next SignUp goes
			// through the same screen.
			Assert.IsTrue(Shown(Manager.LayerType.InputNickname));

			SignUp("Tester");
			Settings settings = Settings.Instance;
			settings.onClickSettings_open();
			settings.onClickSettings_newPassword();
			// The passwords tried are 3 and 13 characters, just outside the 4 to 12 limits.
			Type("Text_NewPasswordInput", "abc");
			settings.onClickSettings_newPassword_ok();
			Assert.AreEqual("Passwords must be at least 4 characters long.", Message);
			Assert.AreEqual("", Text("Text_NewPasswordInput"));
			Type("Text_NewPasswordInput", "abcdefghijklm");
			settings.onClickSettings_newPassword_ok();
			Assert.AreEqual("Passwords may be at most 12 characters long.", Message);
		}

		/// <summary>
		/// Stores the mission and its two marker arguments, clears the pending score and win count,
		/// runs play on a fresh GamePlayData and then processFinalResult. The result is true only
		/// when the pending score has become 1. Since it was cleared first, a 1 means this run met
		/// the mission.
		/// </summary>
		bool MissionMet(MissionTag tag, Action<GamePlayData> play, bool isWin = true, Marker.Type marker1 = 0, Marker.Type marker2 = 0)
		{
			Save(GameConfig.PrefTag_MissionTag, (int)tag);
			Save(GameConfig.PrefTag_MissionMarker1, (int)marker1);
			Save(GameConfig.PrefTag_MissionMarker2, (int)marker2);
			Save(GameConfig.PrefTag_NeedIncreaseScore, 0);
			Save(GameConfig.PrefTag_WinningCount, 0);
			GamePlayData data = new GamePlayData(new BoardSettings());
			data.isWin = isWin;
			play(data);
			data.processFinalResult();
			return Pref(GameConfig.PrefTag_NeedIncreaseScore) == 1;
		}

		/// <summary>
		/// The arguments go in pairs, killer first: Kills(Lion, Giraffe, Chick, Giraffe) records
		/// two kills, each of a giraffe.
		/// </summary>
		static Action<GamePlayData> Kills(params Marker.Type[] killerAndKilled)
		{
			return d => {
				for (int i = 0; i < killerAndKilled.Length; i += 2)
					d.killTypeHistory.Add(new KeyValuePair<Marker.Type, Marker.Type>(killerAndKilled[i], killerAndKilled[i + 1]));
			};
		}

		[Test]
		public void MissionRules()
		{
			// 75 seconds left meets the mission and 74 does not. A loss fails it even with 100
			// seconds left.
			Assert.IsTrue(MissionMet(MissionTag.RemainEnoughTime, d => d.myRemainingTime = 75));
			Assert.IsFalse(MissionMet(MissionTag.RemainEnoughTime, d => d.myRemainingTime = 74));
			Assert.IsFalse(MissionMet(MissionTag.RemainEnoughTime, d => d.myRemainingTime = 100, false));
			Assert.IsTrue(MissionMet(MissionTag.MoveLionToEnd, d => d.isWinByLionMoveToEnd = true));
			Assert.IsFalse(MissionMet(MissionTag.MoveLionToEnd, d => { }));
			// Four kills meet it even on a loss, and three are too few even on a win.
			Assert.IsTrue(MissionMet(MissionTag.KillMany_OtherMarkers, d => d.myKillCount = 4, false));
			Assert.IsFalse(MissionMet(MissionTag.KillMany_OtherMarkers, d => d.myKillCount = 3));
			// With Giraffe as the mission marker, it counts giraffes killed: two met. In the next
			// case a giraffe does the killing and none is killed, so it is not met.
			Assert.IsTrue(MissionMet(MissionTag.KillMany_SomeMarker, Kills(Marker.Type.Lion, Marker.Type.Giraffe, Marker.Type.Chick, Marker.Type.Giraffe), false, Marker.Type.Giraffe));
			Assert.IsFalse(MissionMet(MissionTag.KillMany_SomeMarker, Kills(Marker.Type.Giraffe, Marker.Type.Chick, Marker.Type.Giraffe, Marker.Type.Lion), true, Marker.Type.Giraffe));
			Assert.IsTrue(MissionMet(MissionTag.Make_Chicken, d => d.isMadeChicken = true, false));
			// The first marker must be the killer: a lion taking an elephant meets it, and an
			// elephant taking a lion does not.
			Assert.IsTrue(MissionMet(MissionTag.Kill_SomeMarker_by_SomeMarker, Kills(Marker.Type.Lion, Marker.Type.Elephant), false, Marker.Type.Lion, Marker.Type.Elephant));
			Assert.IsFalse(MissionMet(MissionTag.Kill_SomeMarker_by_SomeMarker, Kills(Marker.Type.Elephant, Marker.Type.Lion), true, Marker.Type.Lion, Marker.Type.Elephant));
			// killCountOf is indexed by marker type: two elephant kills meet it, and one does not.
			Assert.IsTrue(MissionMet(MissionTag.KillMany_by_SomeMarker, d => d.killCountOf[(int)Marker.Type.Elephant] = 2, false, Marker.Type.Elephant));
			Assert.IsFalse(MissionMet(MissionTag.KillMany_by_SomeMarker, d => d.killCountOf[(int)Marker.Type.Elephant] = 1, true, Marker.Type.Elephant));

			// A met mission is shown once and replaced; the pending score stops at 2.
			Assert.AreEqual((int)MissionTag.KillMany_by_SomeMarker, Manager.showMissionDownSuccess);
			// The last mission that was met above was KillMany_by_SomeMarker, which the check
			// before this one expects. The later unmet run did not clear it.
			Save(GameConfig.PrefTag_MissionTag, (int)MissionTag.Make_Chicken);
			Save(GameConfig.PrefTag_NeedIncreaseScore, 2);
			new GamePlayData(new BoardSettings()) { isMadeChicken = true }.processFinalResult();
			Assert.AreEqual(2, Pref(GameConfig.PrefTag_NeedIncreaseScore));
			Assert.AreNotEqual((int)MissionTag.Make_Chicken, Pref(GameConfig.PrefTag_MissionTag));
		}

		/// <summary>
		/// Empties the hearts and backdates the last heart use by ago, stored as the text of
		/// DateTime.ToBinary. The pause and resume after it make the game run the refill check that
		/// the callers read.
		/// </summary>
		static void UsedHeartsAgo(TimeSpan ago)
		{
			Save(GameConfig.PrefTag_Heart, 0);
			SecurePlayerPrefs.SetString(GameConfig.PrefTag_LastUseHeartTime, (DateTime.UtcNow - ago).ToBinary().ToString());
			Engine.Pause(true);
			Engine.Pause(false);
		}

		[Test]
		public void HeartsRefillOnlyAfterThreeHours()
		{
			// At 2:59 the hearts stay at 0, and at 3:01 they are back to 3, so the refill happens
			// all at once at three hours.
			UsedHeartsAgo(new TimeSpan(2, 59, 0));
			Assert.AreEqual(0, Pref(GameConfig.PrefTag_Heart));
			UsedHeartsAgo(new TimeSpan(3, 1, 0));
			Assert.AreEqual(3, Pref(GameConfig.PrefTag_Heart));
		}

		/// <summary>The older save format: 1000 key iterations.</summary>
		static string OldFormat(string text)
		{
			// The result is the 8-byte IV followed by the DES cipher text, in Base64. The key
			// comes from SecurePlayerPrefs.password through Rfc2898DeriveBytes, with the IV as
			// salt and 1000 iterations.
			DES des = DES.Create();
			des.IV = new byte[] { 1, 2, 3, 4, 5, 6, 7, 8 };
			byte[] key = new Rfc2898DeriveBytes(SecurePlayerPrefs.password, des.IV, 1000).GetBytes(8);
			MemoryStream stream = new MemoryStream();
			stream.Write(des.IV);
			// Disposing the CryptoStream writes the final padded block, so ToArray has to come
			// after the using block.
			using (var crypto = new CryptoStream(stream, des.CreateEncryptor(key, des.IV), CryptoStreamMode.Write))
				crypto.Write(Encoding.UTF8.GetBytes(text));
			return Convert.ToBase64String(stream.ToArray());
		}

		[Test]
		public void SavedDataRoundTripAndOldFormat()
		{
			SecurePlayerPrefs.SetString("key", "값 value");
			SecurePlayerPrefs.SetInt("number", -7);
			Assert.AreEqual("값 value", SecurePlayerPrefs.GetString("key"));
			// The raw entry sits under the MD5 of the tag, and it must not hold the plain text.
			Assert.AreNotEqual("값 value", PlayerPrefs.GetString(SecurePlayerPrefs.GenerateMD5("key")));
			Assert.AreEqual(-7, SecurePlayerPrefs.GetInt("number"));
			Assert.AreEqual(0, SecurePlayerPrefs.GetInt("missing"));

			// Builds a whole old save: the nickname, unlocked stage 4, a mission update time and 1
			// for each other tag. Each value goes in the old format under its MD5 key, and Restart
			// has to read them all as a new process would.
			var old = new Dictionary<string, string> {
				{ GameConfig.PrefTag_Nickname, "Oldie" }, { GameConfig.PrefTag_LastUnlockedStage, "4" },
				{ GameConfig.PrefTag_MissionUpdateTime, DateTime.UtcNow.ToBinary().ToString() } };
			foreach (string tag in new[] { GameConfig.PrefTag_Heart, GameConfig.PrefTag_WinningCount, GameConfig.PrefTag_NeedIncreaseScore,
				GameConfig.PrefTag_MissionTag, GameConfig.PrefTag_MissionCount, GameConfig.PrefTag_StraightLoseCount, GameConfig.PrefTag_Language,
				GameConfig.PrefTag_IsSNSPostingFinished, GameConfig.PrefTag_SoundOption, GameConfig.PrefTag_StraightWinCount })
				old[tag] = "1";
			foreach (var entry in old)
				PlayerPrefs.SetString(SecurePlayerPrefs.GenerateMD5(entry.Key), OldFormat(entry.Value));
			PlayerPrefs.Save();
			Restart();
			Assert.AreEqual("Oldie", GameData.getNickname());
			Assert.AreEqual(4, Pref(GameConfig.PrefTag_LastUnlockedStage));
			Assert.AreEqual(1, Pref(GameConfig.PrefTag_MissionCount));
			// With a stored nickname, the nickname input is skipped.
			Assert.IsFalse(Shown(Manager.LayerType.InputNickname));
		}

		[Test]
		public void RecentResultsRingAndRankHistory()
		{
			// GameObject.Find reaches only active objects, so the PlayerInfo layer is shown before
			// its texts are read.
			Manager.Instance.layerList[(int)Manager.LayerType.PlayerInfo].SetActive(true);
			// recentResult is a ring of 10 slots, and recentResultIndex is the next slot to write.
			// Reading back from slot 0 (the last written) to slot 9, then 8 down to 1, gives X X
			// and then eight O, newest on the "in" side. That makes 8 wins and 2 losses. One rank
			// entry fills the first history line, and the second shows "no data".
			NetworkManager.jsonFromParse = new JSONObject("{\"totalWin\":9,\"bestScore\":3,\"recentResult\":\"0111111110\",\"recentResultIndex\":1,"
				+ "\"bestStraightWins\":8,\"currentStraightWins\":0,\"rankHistory\":[{\"rank\":3,\"createdAt\":\"2026-01-02T12:00:00Z\"}]}");
			PlayerInfo.updateView();
			Assert.AreEqual("in → X X O O O O O O O O → out", Text("Text_RecentResultDetail"));
			Assert.AreEqual("8 wins 2 losses", Text("Text_RecentResultValue"));
			Assert.AreEqual("Rank 3 (2026-1-2)", Text("Text_RankHistory0"));
			Assert.AreEqual("no data", Text("Text_RankHistory1"));
		}

		[Test]
		public void BoardRefusesOffBoardMoves()
		{
			BoardLogic board = new BoardLogic();
			board.addMarker(new MarkerLogic(true, Marker.Type.Lion, new MarkerPosition(2, 0)));
			board.addMarker(new MarkerLogic(true, Marker.Type.Giraffe, new MarkerPosition(0, 3)));
			// The board is x 0 to 2 by y 0 to 3, so x 3 and y 4 are refused while a step inside is
			// taken.
			Assert.IsFalse(board.moveFromTo(new MarkerPosition(2, 0), new MarkerPosition(3, 0)));
			Assert.IsFalse(board.moveFromTo(new MarkerPosition(0, 3), new MarkerPosition(0, 4)));
			Assert.IsTrue(board.moveFromTo(new MarkerPosition(2, 0), new MarkerPosition(2, 1)));
		}

		[Test]
		public void ComputerTakesTheWinAndPlaysTheOpeningTable()
		{
			BoardLogic logic = new BoardLogic();
			logic.addMarker(new MarkerLogic(true, Marker.Type.Lion, new MarkerPosition(1, 0)));
			// Player 2's giraffe stands next to player 1's lion, so the expected answer for player
			// 2 takes the lion's square.
			logic.addMarker(new MarkerLogic(false, Marker.Type.Giraffe, new MarkerPosition(1, 1)));
			logic.addMarker(new MarkerLogic(false, Marker.Type.Lion, new MarkerPosition(1, 3)));
			GameAI ai = new GameAI();
			ai.startSearch(logic, 4, false);
			Assert.AreEqual(5, ai.resultMarker);
			Assert.AreEqual(new MarkerPosition(1, 0), ai.resultPosition);

			// The start position, player 2 to move, is in the table.
			BoardSettings settings = new BoardSettings();
			settings.setDefaultMarkerLogics(true);
			settings.setDefaultMarkerLogics(false);
			Board.prepareGame(settings);
			Player_SuperAI player = new Player_SuperAI(Board, false);
			player.StartTurn();
			// The answer comes from the computer's thread, so frames run, half a second at a time,
			// until Player.isHaveNewResult is set.
			Until(() => Player.isHaveNewResult, "the table move", 0.5f);
			MarkerLogic moved = Board.logic.getMarker(player.GetResultMarker());
			Assert.IsTrue(Board.logic.getMovablePositionsFor(moved).Contains(player.GetResultPosition()));
			string[] tableMoves = { "Lion (0,2)", "Giraffe (0,2)", "Chick (1,1)" };
			// The move must be both legal and one of the table's three; the text is the marker
			// type and the position as MarkerPosition prints it.
			CollectionAssert.Contains(tableMoves, moved.markerType + " " + player.GetResultPosition());
		}

		[Test]
		public void ComputerStartsNoTurnOnAFinishedGame()
		{
			SignUp("Tester");
			Manager.Instance.preprocessGameStart();
			BoardSettings settings = new BoardSettings { isTurnPlayer1 = true };
			settings.setMaxTime(true);
			settings.setMaxTime(false);
			settings.setDefaultMarkerLogics(true);
			settings.setDefaultMarkerLogics(false);
			// Player 1 holds the computer's other pieces, and its giraffe stands below the computer's lion.
			settings.markerLogics[2].position = new MarkerPosition(1, 2);
			for (int i = 5; i < 8; i++)
			{
				settings.markerLogics[i].isPlayer1 = true;
				settings.markerLogics[i].position.setInactive();
			}
			Board.prepareGame(settings);
			WaitBanner();
			// player2 is swapped for a computer player by reflection after the banner. The winning
			// move below then ends the game while the computer would be next to move, and the test
			// checks that the win still counts.
			typeof(Board).GetField("player2", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(Board, new Player_SuperAI(Board, false));

			// Tiles are numbered y * 3 + x: tile 7 is (1,2), the giraffe, and tile 10 is (1,3),
			// the computer's lion.
			Move(7, 10);
			Assert.AreEqual("You win", Text("Text_Match"));
			WaitLobby();
			Assert.AreEqual(1, Pref(GameConfig.PrefTag_WinningCount));
		}

		[Test]
		public void StageButtonsPagesAndHearts()
		{
			SignUp("Tester");
			GameLobby lobby = GameLobby.Instance;
			lobby.OnButtonClick_ModeStage();
			// With nothing unlocked, stage 2 shows the lock sprite, and pressing it starts no
			// game.
			Assert.AreEqual("ui_button_stageLock", lobby.stageButtons[1].image.sprite.name);
			lobby.stageButtons[1].onClick.Invoke();
			Assert.IsFalse(Shown(Manager.LayerType.Play));

			// The second page starts at 16, so a page holds 15 stages. A further Next is refused
			// with a message and stays on page two, so Prev returns to 1.
			lobby.OnButtonClick_StageNext();
			Assert.AreEqual("16", lobby.stageButtons[0].transform.GetChild(0).GetComponent<UnityEngine.UI.Text>().text);
			lobby.OnButtonClick_StageNext();
			Assert.AreEqual("More stages are coming soon.", Message);
			lobby.OnButtonClick_StagePrev();
			Assert.AreEqual("1", lobby.stageButtons[0].transform.GetChild(0).GetComponent<UnityEngine.UI.Text>().text);

			Save(GameConfig.PrefTag_Heart, 0);
			// With no hearts, even the unlocked stage 1 is refused.
			lobby.stageButtons[0].onClick.Invoke();
			Assert.AreEqual("You have no hearts left.", Message);
			Assert.IsFalse(Shown(Manager.LayerType.Play));
		}

		[Test]
		public void EveryStageStarts()
		{
			SignUp("Tester");
			// Stage indexes are 0-based, so 29 unlocks all 30 stages.
			Save(GameConfig.PrefTag_LastUnlockedStage, 29);
			for (int stage = 0; stage < 30; stage++)
			{
				// A start uses a heart, so the hearts are refilled before each one.
				Save(GameConfig.PrefTag_Heart, 3);
				GameLobby.Instance.OnButtonClick_stageStart(stage);
				Assert.IsTrue(Board.isPlaying(), "stage " + (stage + 1));
				Assert.AreEqual(8, Board.logic.getMarkersForPlayer_active(true).Count + Board.logic.getMarkersForPlayer_active(false).Count);
				// Finishing the game lets the next stage start in the same loop.
				Manager.onGameFinished(true);
			}
		}

		[Test]
		public void PauseGivingUpAndLosing()
		{
			SignUp("Tester");
			StartStage(1);
			// The 0.3 seconds of pause must come off player 1's clock.
			Engine.Pause(true);
			Thread.Sleep(300);
			Engine.Pause(false);
			Assert.LessOrEqual(Board.timeRemainingPlayer1, 119.7f);
			Assert.IsTrue(Board.isPlaying());

			Engine.Pause(true);
			// Backdating pauseTime by 5 seconds makes the resume look like a long absence, which
			// ends the game as a disconnect.
			typeof(Board).GetField("pauseTime", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(Board, DateTime.UtcNow.AddSeconds(-5));
			Engine.Pause(false);
			Assert.AreEqual("Disconnected.", Text("Text_Match"));
			WaitLobby();

			StartStage(1);
			Board.onClickedFlag();
			Assert.AreEqual("You lose", Text("Text_Match"));
			// A pause after the end leaves the result as it is.
			Engine.Pause(true);
			typeof(Board).GetField("pauseTime", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(Board, DateTime.UtcNow.AddSeconds(-5));
			Engine.Pause(false);
			Assert.AreEqual("You lose", Text("Text_Match"));
			WaitLobby();
			// The loss unlocks nothing, and the two starts in this test used two of the three
			// hearts.
			Assert.AreEqual(0, Pref(GameConfig.PrefTag_LastUnlockedStage));
			Assert.AreEqual(1, Pref(GameConfig.PrefTag_Heart));
		}

		[Test]
		public void PeerGameRepeatBlockDropAndPeerGivingUp()
		{
			// This side is player 1 and moves first; the peer's name and details come through
			// _NotifyPlayerInfo.
			StartWithPeer();
			WaitBanner();
			// Both giraffes step out and back; the peer sends squares as it sees them.
			Move(2, 5);
			Peer("_NotifyPlayerMove", 5, 2, 1, 110f);
			WaitTurn1();
			Move(5, 2);
			Peer("_NotifyPlayerMove", 5, 2, 0, 100f);
			WaitTurn1();
			// This side has already made this step once, and the repeat rule refuses it here. The
			// turn stays with player 1, and OK closes the box before play goes on.
			Move(2, 5);
			Assert.AreEqual("You cannot keep repeating the same move.", Message);
			Assert.IsTrue(Board.isTurnPlayer1);
			Box.onClickOK();

			// The chick takes the peer's chick, the lion takes it back, and ours is dropped from the hand.
			Move(4, 7);
			Peer("_NotifyPlayerMove", 1, 1, 1, 90f);
			WaitTurn1();
			// The chick in hand is chosen and then dropped on tile 4, which is (1,1).
			Board.onClickedInactiveChick(true);
			Board.onClickedTile(4);
			Assert.AreEqual(Marker.Type.Chick, Board.logic.markerXY[1, 1].markerType);
			Assert.IsTrue(Board.logic.markerXY[1, 1].isPlayer1);
			Assert.AreEqual(new object[] { 7, 1, 1 }, Sent("_NotifyPlayerMove").Take(3).ToArray());

			Peer("_NotifyFlag");
			Assert.AreEqual("You win", Text("Text_Match"));
			WaitLobby();
			Assert.IsNotNull(Sent("_NotifyGameOver"));
		}
	}
}
