// The host: it does Unity's part on a phone. It builds the scene, runs frames in real time, carries
// out one command a line from standard input between frames and prints what the screen shows.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Program keeps the last printed state in two static dictionaries, so Print reports only what
/// changed since the previous Print.
/// </summary>
public static class Program
{
	/// <summary>
	/// Holds the last string printed for each Text. Print reports a Text only when its text differs
	/// from this entry, and since the dictionary starts empty, the first Print reports every Text.
	/// </summary>
	static readonly Dictionary<Text, string> shownTexts = new Dictionary<Text, string>();
	/// <summary>
	/// Holds the last activeSelf printed for each layer, used the same way, so a layer is listed
	/// when first seen and again only when it flips.
	/// </summary>
	static readonly Dictionary<GameObject, bool> shownLayers = new Dictionary<GameObject, bool>();
	static readonly Stopwatch clock = Stopwatch.StartNew();
	/// <summary>
	/// Clock time at the end of the previous Frame, so each frame's delta is the real time that
	/// passed between frames.
	/// </summary>
	static double lastFrame;

	public static void Main()
	{
		// Console.ReadLine blocks, so a background thread feeds lines into this queue while the
		// main loop keeps running frames. At end of input, CompleteAdding lets IsCompleted turn
		// true once the queue is drained, which ends the loop.
		var lines = new BlockingCollection<string>();
		new Thread(() => {
			string line;
			while ((line = Console.ReadLine()) != null) lines.Add(line);
			lines.CompleteAdding();
		}) { IsBackground = true }.Start();

		Scene.Build();
		Frame();
		Print();
		while (!Engine.quit && !lines.IsCompleted)
		{
			// Waits at most 30 ms for a command; on a timeout a frame runs, so the game keeps
			// moving while no input comes.
			if (!lines.TryTake(out string line, 30)) { Frame(); continue; }
			Console.WriteLine("> " + line);
			// The split gives at most three words, and the third keeps the rest with its spaces:
			// "type Text_LoginPassword my pass" gives type, Text_LoginPassword and "my pass".
			// Reflection wraps a thrown exception in an outer one, so the inner message is printed
			// when there is one.
			try { Run(line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries)); }
			catch (Exception e) { Console.WriteLine("error: " + (e.InnerException ?? e).Message); }
			Frame();
			Print();
		}
	}

	static void Frame()
	{
		double now = clock.Elapsed.TotalSeconds;
		// A frame that throws is reported, and lastFrame still advances, so the next delta does
		// not include the failed frame's time.
		try { Engine.RunFrame((float)(now - lastFrame)); }
		catch (Exception e) { Console.WriteLine("error: " + (e.InnerException ?? e).Message); }
		lastFrame = now;
	}

	static void RunFor(double seconds)
	{
		double end = clock.Elapsed.TotalSeconds + seconds;
		while (clock.Elapsed.TotalSeconds < end && !Engine.quit)
		{
			Thread.Sleep(30);
			Frame();
		}
	}

	static void Run(string[] words)
	{
		if (words.Length == 0) return;
		switch (words[0])
		{
		case "call":
			// First throws when no component has that type name, and Main's catch prints the
			// error.
			MonoBehaviour target = UnityEngine.Object.FindObjectsOfType<MonoBehaviour>().First(b => b.GetType().Name == words[1]);
			string[] rest = words[2].Split(' ', 2);
			MethodInfo method = target.GetType().GetMethod(rest[0]);
			// Every parameter is converted from the same single argument string. With no argument,
			// rest has one element, which works only for a method without parameters.
			object[] args = method.GetParameters().Select(p => Convert.ChangeType(rest[1], p.ParameterType)).ToArray();
			method.Invoke(target, args);
			break;
		case "press":
			// The index defaults to 1: "press btn_Stage 3" gives btn_Stage and 3, and taps the
			// third btn_Stage whose Image is enabled, in FindObjectsOfType order.
			string[] pressed = (words[1] + (words.Length > 2 ? " " + words[2] : " 1")).Split(' ');
			UnityEngine.Object.FindObjectsOfType<Button>().Where(b => b.name == pressed[0] && b.image.enabled).ElementAt(int.Parse(pressed[1]) - 1).onClick.Invoke();
			break;
		case "type":
			GameObject.Find(words[1]).GetComponent<Text>().text = words.Length > 2 ? words[2] : string.Empty;
			break;
		case "wait":
			RunFor(double.Parse(words[1]));
			break;
		case "pause":
			Engine.Pause(true);
			// No frames run while the host sleeps here.
			Thread.Sleep((int)(double.Parse(words[1]) * 1000));
			Engine.Pause(false);
			lastFrame = clock.Elapsed.TotalSeconds; // the game charges the pause itself
			break;
		default:
			Console.WriteLine("commands: call <Component> <method> [argument], press <name> [n], type <name> <text>, wait <s>, pause <s>");
			break;
		}
	}

	/// <summary>Prints the layers shown or hidden, the Texts that changed, the message box and the board.</summary>
	static void Print()
	{
		foreach (GameObject layer in Manager.Instance.layerList)
		{
			if (shownLayers.TryGetValue(layer, out bool was) && was == layer.activeSelf) continue;
			shownLayers[layer] = layer.activeSelf;
			Console.WriteLine((layer.activeSelf ? "shown: " : "hidden: ") + layer.name);
		}
		foreach (Text text in UnityEngine.Object.FindObjectsOfType<Text>())
		{
			if (shownTexts.TryGetValue(text, out string old) && old == text.text) continue;
			shownTexts[text] = text.text;
			// MessageBoxText is recorded but not listed by name; its text is printed below, and
			// only while the box's Canvas is enabled.
			if (text.name != "MessageBoxText") Console.WriteLine(text.name + ": " + text.text.Replace("\n", " / "));
		}
		if (GameObject.Find("MessageBox").GetComponent<Canvas>().enabled)
			Console.WriteLine("[message] " + GameObject.Find("MessageBoxText").GetComponent<Text>().text.Replace("\n", " / "));
		// The board is printed only while the Play or the Gibo layer is active, with Play checked
		// first.
		if (Manager.Instance.layerList[(int)Manager.LayerType.Play].activeSelf)
			PrintBoard(Board.Instance.logic, Board.Instance.isTurnPlayer1);
		else if (Manager.Instance.layerList[(int)Manager.LayerType.Gibo].activeSelf)
			PrintBoard(BoardGibo.Instance.logic, BoardGibo.Instance.isTurnPlayer1);
	}

	// Upper case is player 1 (bottom), lower case player 2; L lion, E elephant, G giraffe, C chick, H chicken, M monkey.
	static void PrintBoard(BoardLogic logic, bool isTurnPlayer1)
	{
		if (logic == null) return;
		// Rows run from y 3 down to 0, so row 0 is printed last, at the bottom. Each row is
		// labelled with its square indexes y*3 to y*3+2: row 1 reads "3-5".
		for (int y = 3; y >= 0; y--)
		{
			string row = "  ";
			for (int x = 0; x < 3; x++)
				row += Letter(logic.markerXY[x, y]) + " ";
			Console.WriteLine(row + " " + (y * 3) + "-" + (y * 3 + 2));
		}
		// Pieces in inactiveList are split by owner into the two hands, followed by whose turn it
		// is.
		Console.WriteLine("  hand 1: " + string.Concat(logic.inactiveList.Where(m => m.isPlayer1).Select(Letter))
			+ "  hand 2: " + string.Concat(logic.inactiveList.Where(m => !m.isPlayer1).Select(Letter))
			+ (isTurnPlayer1 ? "  (turn 1)" : "  (turn 2)"));
	}

	static string Letter(MarkerLogic m)
	{
		if (m == null) return ".";
		// The enum's numeric value picks the letter, so a markerType of 3 gives C, and a player 2
		// piece gets it in lower case.
		string letter = "LEGCHM".Substring((int)m.markerType, 1);
		return m.isPlayer1 ? letter : letter.ToLower();
	}
}
