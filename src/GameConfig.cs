/*
 * Central constants: the app version number, the heart cap, the number of wins that earns a point,
 * and the short tag strings that GameData, MultiLanguage and SecurePlayerPrefs pass as keys to
 * SecurePlayerPrefs, which hashes each tag before storing it, so every tag must stay distinct.
 */
using UnityEngine;

public class GameConfig {
	
	public static int AppVersion = 3;

	public static int MaxHeart = 3;
	public static int TotalWinningForPoint = 3;

	public static string PrefTag_Nickname = "pp1";
	public static string PrefTag_Heart = "pp2";
	public static string PrefTag_WinningCount = "pp3";
	public static string PrefTag_NeedIncreaseScore = "pp4";

	public static string PrefTag_MissionTag = "pp5";
	public static string PrefTag_MissionMarker1 = "pp6";
	public static string PrefTag_MissionMarker2 = "pp7";
	public static string PrefTag_MissionCount = "pp8";

	public static string PrefTag_StraightLoseCount = "pp9";
	public static string PrefTag_Language = "pp10";
	public static string PrefTag_MissionUpdateTime = "pp11";
	public static string PrefTag_IsSNSPostingFinished = "pp12";
	public static string PrefTag_SoundOption = "pp13";
	public static string PrefTag_LastUnlockedStage = "pp14";
	public static string PrefTag_StraightWinCount = "pp15";
	public static string PrefTag_LastUseHeartTime = "pp16";
}
