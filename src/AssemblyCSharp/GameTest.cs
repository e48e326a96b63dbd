using System;
using System.Collections;
using System.Reflection;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using System.Threading;
using NUnit.Framework;
using UnityEngine;
using UnityEngine.UI;

namespace AssemblyCSharp
{
	/// <summary>
	/// Each test starts the game as the host does, on a fresh data folder and server file.
	/// </summary>
	public abstract class GameTest
	{
		protected string dataDir;
		protected StringWriter output;
		private TextWriter consoleOut;

		[SetUp]
		public void StartFresh()
		{
			dataDir = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
			Environment.SetEnvironmentVariable("GAME_DATA_DIR", dataDir);
			Environment.SetEnvironmentVariable("PARSE_SERVER_FILE", Path.Combine(dataDir, "server.json"));
			Environment.SetEnvironmentVariable("LANG", "en_US.UTF-8");
			consoleOut = Console.Out;
			output = new StringWriter();
			Console.SetOut(output);
			Restart();
		}

		[TearDown]
		public void Remove()
		{
			Console.SetOut(consoleOut);
			try { Directory.Delete(dataDir, true); }
			catch (IOException) { }
		}

		/// <summary>Starts the app again on the same data, as a new process would.</summary>
		protected void Restart()
		{
			ResetStatics();
			PhotonNetwork.outbox.Clear();
			Scene.Build();
			Frames(2);
			Until(() => GlobalFunction.markerURL.Length > 0, "the GameInfo row");
		}

		private static Dictionary<FieldInfo, object> initialStatics;

		/// <summary>Puts the scripts' static fields back to their first values, as a new process has them.</summary>
		private static void ResetStatics()
		{
			if (initialStatics == null)
			{
				initialStatics = new Dictionary<FieldInfo, object>();
				foreach (Type type in typeof(Manager).Assembly.GetTypes())
					foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
						if (!type.ContainsGenericParameters && !field.IsLiteral && !field.IsInitOnly)
							initialStatics[field] = Copy(field.GetValue(null));
			}
			foreach (var field in initialStatics)
				field.Key.SetValue(null, Copy(field.Value));
		}

		private static object Copy(object value)
		{
			if (value is IList list)
			{
				var copy = (IList)Activator.CreateInstance(value.GetType());
				foreach (object item in list) copy.Add(item);
				return copy;
			}
			if (value is IDictionary dictionary)
			{
				var copy = (IDictionary)Activator.CreateInstance(value.GetType());
				foreach (DictionaryEntry entry in dictionary) copy.Add(entry.Key, entry.Value);
				return copy;
			}
			return value;
		}

		protected static void Frames(int count, float deltaTime = 0.1f)
		{
			for (int i = 0; i < count; i++)
				Engine.RunFrame(deltaTime);
		}

		/// <summary>Runs frames until the condition holds, waiting for the server and the computer's thread.</summary>
		protected static void Until(Func<bool> condition, string what, float deltaTime = 0.1f)
		{
			Stopwatch clock = Stopwatch.StartNew();
			while (!condition())
			{
				if (clock.Elapsed.TotalSeconds > 20)
					Assert.Fail("timed out waiting for " + what);
				Engine.RunFrame(deltaTime);
				Thread.Sleep(2);
			}
		}

		protected static string Text(string name) { return GameObject.Find(name).GetComponent<Text>().text; }
		protected static void Type(string name, string text) { GameObject.Find(name).GetComponent<Text>().text = text; }
		protected static bool Shown(Manager.LayerType layer) { return Manager.Instance.layerList[(int)layer].activeSelf; }
		protected static bool MessageOpen { get { return GameObject.Find("MessageBox").GetComponent<Canvas>().enabled; } }
		protected static string Message { get { return MessageOpen ? Text("MessageBoxText") : null; } }
		protected static MessageBox Box { get { return GameObject.Find("MessageBox").GetComponent<MessageBox>(); } }
		protected static int Pref(string tag) { return SecurePlayerPrefs.GetInt(tag); }
		protected static void WaitServer() { Until(() => !Manager.isLoadAnimating(), "the server's answer"); }

		protected static void SignUp(string nickname)
		{
			Type("Text_LoginNickname", nickname);
			Manager.Instance.onClickLogin_OK();
			WaitServer();
		}

		/// <summary>A cloud function called as another install of the game would call it.</summary>
		protected static JsonObject Cloud(string name, params object[] keyValues)
		{
			var parameters = new Dictionary<string, object>();
			for (int i = 0; i < keyValues.Length; i += 2)
				parameters[(string)keyValues[i]] = keyValues[i + 1];
			string answer = Parse.ParseCloud.CallFunctionAsync<string>(name, parameters).Result;
			return JsonNode.Parse(answer).AsObject();
		}

		/// <summary>Changes the server's GameInfo row; it is read at the next start.</summary>
		protected void SetGameInfo(string key, JsonNode value)
		{
			string file = Path.Combine(dataDir, "server.json");
			JsonObject data = JsonNode.Parse(File.ReadAllText(file)).AsObject();
			data["GameInfo"][key] = value;
			File.WriteAllText(file, data.ToJsonString());
		}

		protected static void Save(string tag, int value)
		{
			SecurePlayerPrefs.SetInt(tag, value);
			SecurePlayerPrefs.Save();
		}

		protected static Board Board { get { return Manager.Instance.board; } }

		/// <summary>Taps a tile, or the piece on it, then the tile to move it to.</summary>
		protected static void Move(int from, int to)
		{
			Board.onClickedTile(from);
			Board.onClickedTile(to);
		}

		/// <summary>Calls the RPC handler that the peer's message would call.</summary>
		protected static void Peer(string method, params object[] args)
		{
			typeof(NetworkManager).GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(NetworkManager.Instance, args);
		}

		/// <summary>The arguments of the last RPC of that name sent to the peer.</summary>
		protected static object[] Sent(string method)
		{
			return PhotonNetwork.outbox.Last(m => m.Key == method).Value;
		}

		/// <summary>A quick start that a peer joins; this side moves first.</summary>
		protected static PhotonPlayer StartWithPeer()
		{
			SignUp("Tester");
			Save(GameConfig.PrefTag_LastUnlockedStage, 3);
			Manager.Instance.onClickGameStart();
			var peer = new PhotonPlayer(2);
			PhotonNetwork.otherPlayers = new[] { peer };
			Engine.SendToAll("OnPhotonPlayerConnected", peer);
			Board.isTurnPlayer1 = true;
			Peer("_NotifyPlayerInfo", "Peer", 5, false);
			return peer;
		}

		/// <summary>The start banner ends and the next frame makes the opponent.</summary>
		protected static void WaitBanner()
		{
			Until(() => !MatchAnimation.isPlaying(), "the start banner");
			Frames(1);
		}

		protected static void WaitTurn1() { Until(() => Board.isTurnPlayer1, "the opponent's move"); }

		/// <summary>The game ends by the banner's end and the lobby shows again.</summary>
		protected static void WaitLobby() { Until(() => Shown(Manager.LayerType.Lobby), "the lobby"); }

		protected static void StartStage(int stageNumber)
		{
			GameLobby.Instance.OnButtonClick_ModeStage();
			GameLobby.Instance.stageButtons[stageNumber - 1].onClick.Invoke();
			Frames(1);
		}

		/// <summary>Wins the running game on the opponent's clock.</summary>
		protected static void WinOnTime()
		{
			Board.timeRemainingPlayer2 = 0.01f;
			Board.isTurnPlayer1 = false;
			Until(() => Text("Text_Match") == "You win", "the win");
		}
	}
}
