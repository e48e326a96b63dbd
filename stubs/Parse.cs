// Stand-in for the Parse server and the game's cloud functions: it answers from its own data, the
// users of one group and the GameInfo row, kept in a JSON file at the path that PARSE_SERVER_FILE
// names (two installs may share it), read on use and written on change.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using System.Threading.Tasks;

namespace Parse
{
	public static class ParseCloud
	{
		/// <summary>
		/// Runs the named function in-process on a worker thread against the local file, where the
		/// Parse SDK sends it to the server. The answer is a JSON string cast to T, so any T other
		/// than string fails with InvalidCastException.
		/// </summary>
		public static Task<T> CallFunctionAsync<T>(string name, IDictionary<string, object> parameters)
		{
			return Task.Run(() => (T)(object)ParseServer.Call(name, parameters ?? new Dictionary<string, object>()));
		}
	}

	public class ParseObject
	{
		private readonly JsonObject row;
		internal ParseObject(JsonObject row) { this.row = row; }

		public T Get<T>(string key)
		{
			if (typeof(T) == typeof(DateTime))
				return (T)(object)DateTime.Parse(row[key].GetValue<string>(), null, System.Globalization.DateTimeStyles.RoundtripKind);
			// A missing key fails here with a NullReferenceException, while the Parse SDK's Get
			// throws KeyNotFoundException.
			return row[key].GetValue<T>();
		}

		public static ParseQuery<ParseObject> GetQuery(string className) { return new ParseQuery<ParseObject>(className); }
	}

	public class ParseQuery<T> where T : ParseObject
	{
		private readonly string className;
		internal ParseQuery(string className) { this.className = className; }

		public Task<T> FirstAsync()
		{
			// Only the GameInfo class is answered from the local file, with no server query; any
			// other class name throws InvalidOperationException.
			return Task.Run(() => (T)ParseServer.First(className));
		}
	}

	internal static class ParseServer
	{
		public const string FileVariable = "PARSE_SERVER_FILE";
		private static readonly object fileLock = new object();

		private static string FilePath
		{
			get { return Environment.GetEnvironmentVariable(FileVariable) ?? Path.Combine(UnityEngine.Application.persistentDataPath, "server.json"); }
		}

		private static JsonObject Load()
		{
			if (File.Exists(FilePath))
				return JsonNode.Parse(File.ReadAllText(FilePath)).AsObject();
			return new JsonObject
			{
				["users"] = new JsonArray(),
				["GameInfo"] = new JsonObject
				{
					["group_deadline"] = DateTime.UtcNow.AddDays(7).ToString("o"),
					["isShowUnityAD"] = true,
					["sns_msg"] = "Simple but fun chess game.",
					["sns_url"] = "http://127.0.0.1:8089/sns",
					["moveData_url"] = "http://127.0.0.1:8089/",
					["marker_android"] = "http://127.0.0.1:8089/store",
					["forceVersion_android"] = 0,
				},
			};
		}

		private static void Store(JsonObject data)
		{
			Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(FilePath)));
			File.WriteAllText(FilePath, data.ToJsonString());
		}

		internal static ParseObject First(string className)
		{
			lock (fileLock)
			{
				JsonObject data = Load();
				if (className != "GameInfo") throw new InvalidOperationException("no class " + className);
				// The first values are kept, so that the row can be edited.
				if (!File.Exists(FilePath)) Store(data);
				return new ParseObject(data[className].AsObject());
			}
		}

		internal static string Call(string name, IDictionary<string, object> p)
		{
			lock (fileLock)
			{
				JsonObject data = Load();
				JsonArray users = data["users"].AsArray();
				string nickname = p.ContainsKey("nickname") ? p["nickname"].ToString() : string.Empty;
				JsonObject user = users.Select(u => u.AsObject()).FirstOrDefault(u => (string)u["nickname"] == nickname);
				if (name != "setNickname" && name != "tryLogin" && user == null)
					throw new InvalidOperationException("no user " + nickname);

				JsonObject answer = new JsonObject();
				switch (name)
				{
				case "setNickname":
					answer["sameNicknameCount"] = user == null ? 0 : 1;
					answer["nickname"] = nickname;
					if (user == null)
						users.Add(new JsonObject
						{
							["nickname"] = nickname, ["password"] = string.Empty, ["groupIndex"] = 1, ["score"] = 0,
							["bestScore"] = 0, ["totalWin"] = 0, ["recentResult"] = "----------", ["recentResultIndex"] = 0,
							["bestStraightWins"] = 0, ["currentStraightWins"] = 0, ["rankHistory"] = new JsonArray(),
							["lastUnlockedStage"] = 0,
						});
					break;
				case "tryLogin":
					string password = p["password"].ToString();
					if (user == null) answer["errorMsg"] = "NicknameNotExist";
					else if (((string)user["password"]).Length == 0) answer["errorMsg"] = "PasswordNotExist";
					else if ((string)user["password"] != password) answer["errorMsg"] = "PasswordNotMatch";
					else
					{
						answer["errorMsg"] = string.Empty;
						answer["nickname"] = nickname;
						answer["lastUnlockedStage"] = (int)user["lastUnlockedStage"];
					}
					break;
				case "setPassword":
					user["password"] = p["password"].ToString();
					break;
				case "increaseScore":
					int score = (int)user["score"] + Convert.ToInt32(p["amount"]);
					user["score"] = score;
					user["bestScore"] = Math.Max(score, (int)user["bestScore"]);
					answer = GeneralInfo(users, user);
					break;
				case "getGeneralInfo":
					answer = GeneralInfo(users, user);
					break;
				case "getPlayerInfo":
					foreach (string key in new[] { "totalWin", "bestScore", "recentResult", "recentResultIndex", "bestStraightWins", "currentStraightWins", "rankHistory" })
						answer[key] = user[key].DeepClone();
					break;
				case "setGameResult":
					bool isWin = Convert.ToInt32(p["isWin"]) == 1;
					int index = (int)user["recentResultIndex"];
					char[] recent = ((string)user["recentResult"]).ToCharArray();
					recent[index] = isWin ? '1' : '0';
					user["recentResult"] = new string(recent);
					user["recentResultIndex"] = (index + 1) % recent.Length;
					user["totalWin"] = (int)user["totalWin"] + (isWin ? 1 : 0);
					int straight = isWin ? (int)user["currentStraightWins"] + 1 : 0;
					user["currentStraightWins"] = straight;
					user["bestStraightWins"] = Math.Max(straight, (int)user["bestStraightWins"]);
					break;
				case "setGameResult_stage":
					user["lastUnlockedStage"] = Convert.ToInt32(p["lastUnlockedStage"]);
					break;
				case "setGibo":
					user["recentGibo"] = p["gibo"].ToString();
					break;
				default:
					throw new InvalidOperationException("no function " + name);
				}
				Store(data);
				return answer.ToJsonString();
			}
		}

		private static JsonObject GeneralInfo(JsonArray users, JsonObject user)
		{
			var group = new JsonArray();
			foreach (JsonObject member in users.Select(u => u.AsObject()).Where(u => (int)u["groupIndex"] == (int)user["groupIndex"]))
			{
				var entry = new JsonObject { ["nickname"] = (string)member["nickname"], ["score"] = (int)member["score"] };
				if (member.ContainsKey("recentGibo")) entry["recentGibo"] = (string)member["recentGibo"];
				group.Add(entry);
			}
			return new JsonObject { ["groupIndex"] = (int)user["groupIndex"], ["groupInfo"] = group };
		}
	}
}
