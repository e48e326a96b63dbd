/*
 * Keeps shared game state in statics and drives the mission cycle on top of SecurePlayerPrefs.
 * Wins are counted in increaseWinningCount; each full set of TotalWinningForPoint wins, or a
 * completed mission, goes through processMissionSuccess, which raises a capped score flag and
 * signals Manager. A completed mission rolls the next one in saveRandomMissionTag, which stores
 * the tag, its marker arguments and a timestamp; getMissionDownString later reads those same keys
 * back to build localized text through MultiLanguage.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameData : MonoBehaviour {

	public static List<GroupMember> groupMemberList = new List<GroupMember>();
	public static int groupIndex;
	public static int score = 0;

	private static string nickname = string.Empty;

	/// <summary>
	/// Caches the stored nickname; an empty cache counts as not loaded, so an empty or absent
	/// stored name is read again on every call.
	/// </summary>
	public static string getNickname(){
		if (nickname.Length == 0) {
			nickname = SecurePlayerPrefs.GetString(GameConfig.PrefTag_Nickname);
		}
		return nickname;
	}

	public static void setNickname(string _nickname){
		SecurePlayerPrefs.SetString (GameConfig.PrefTag_Nickname, _nickname);
		SecurePlayerPrefs.Save ();
		nickname = _nickname;
	}

	/// <summary>
	/// Read, increment, write: an absent key reads as 0, so the first call stores 1; with maxValue
	/// 2, a stored 2 stays 2.
	/// </summary>
	public static void increasePrefValue(string prefTag, int maxValue = int.MaxValue){

		int value = SecurePlayerPrefs.GetInt (prefTag);
		value++;

		if (value > maxValue) {
			value = maxValue;
		}

		SecurePlayerPrefs.SetInt (prefTag, value);
		SecurePlayerPrefs.Save ();
	}
	
	public static void increaseWinningCount(){
		int intValue = SecurePlayerPrefs.GetInt (GameConfig.PrefTag_WinningCount);
		intValue++;

		// Example: a stored 2 becomes 3, which reaches TotalWinningForPoint 3, so the count
		// restarts at 0 and a point is granted.
		if (intValue >= GameConfig.TotalWinningForPoint) {
			intValue = 0;
			processMissionSuccess(false);
		}

		SecurePlayerPrefs.SetInt (GameConfig.PrefTag_WinningCount, intValue);
		SecurePlayerPrefs.Save ();
	}

	/// <summary>
	/// NeedIncreaseScore is incremented but never past 2. The mission branch reads the current tag
	/// before saveRandomMissionTag overwrites it, so Manager receives the mission just finished.
	/// </summary>
	public static void processMissionSuccess(bool isMissionDown){
		increasePrefValue (GameConfig.PrefTag_NeedIncreaseScore, 2);
		if (isMissionDown) {
			MissionTag missionTag = (MissionTag)SecurePlayerPrefs.GetInt(GameConfig.PrefTag_MissionTag);
			Manager.showMissionDownSuccess = (int)missionTag;
			saveRandomMissionTag ();
		} else {
			Manager.isShowMissionUpSuccess = true;
		}
	}

	public static string getMissionUpString(int winningCount){
		return string.Format (MultiLanguage.get("mission_up"), GameConfig.TotalWinningForPoint, winningCount);
	}

	/// <summary>
	/// Marker arguments come from MissionMarker1 and MissionMarker2 as written by
	/// saveRandomMissionTag; a tag with no case yields an empty string.
	/// </summary>
	public static string getMissionDownString(MissionTag tag){
		switch (tag) {
		case MissionTag.RemainEnoughTime:
			return string.Format(MultiLanguage.get("MissionTag.RemainEnoughTime"));
			
		case MissionTag.MoveLionToEnd:
			return string.Format(MultiLanguage.get("MissionTag.MoveLionToEnd"), getMarkerName(Marker.Type.Lion));
			
		case MissionTag.KillMany_SomeMarker:
			Marker.Type markerType = (Marker.Type)SecurePlayerPrefs.GetInt(GameConfig.PrefTag_MissionMarker1);
			string markerName = getMarkerName(markerType);
			return string.Format(MultiLanguage.get("MissionTag.KillMany_SomeMarker"), markerName);
			
		case MissionTag.Make_Chicken:
			return string.Format(MultiLanguage.get("MissionTag.Make_Chicken"), getMarkerName(Marker.Type.Chick), getMarkerName(Marker.Type.Chicken));

		case MissionTag.KillMany_OtherMarkers:
			return string.Format(MultiLanguage.get("MissionTag.KillMany_OtherMarkers"));

		case MissionTag.Kill_SomeMarker_by_SomeMarker:
			markerType = (Marker.Type)SecurePlayerPrefs.GetInt(GameConfig.PrefTag_MissionMarker1);
			markerName = getMarkerName(markerType);
			Marker.Type markerType2 = (Marker.Type)SecurePlayerPrefs.GetInt(GameConfig.PrefTag_MissionMarker2);
			string markerName2 = getMarkerName(markerType2);
			return string.Format(MultiLanguage.get("MissionTag.Kill_SomeMarker_by_SomeMarker"), markerName, markerName2);

		case MissionTag.KillMany_by_SomeMarker:
			markerType = (Marker.Type)SecurePlayerPrefs.GetInt(GameConfig.PrefTag_MissionMarker1);
			markerName = getMarkerName(markerType);
			return string.Format(MultiLanguage.get("MissionTag.KillMany_by_SomeMarker"), markerName);

		case MissionTag.Special_SNS_Posting:
			return string.Format (MultiLanguage.get ("MissionTag.Special_SNS_Posting"));
		}
		return string.Empty;
	}

	/// <summary>
	/// Marker types without a case map to an empty string.
	/// </summary>
	public static string getMarkerName(Marker.Type markerType){
		switch (markerType) {
		case Marker.Type.Chick:
			return MultiLanguage.get("Marker.Type.Chick");
		case Marker.Type.Elephant:
			return MultiLanguage.get("Marker.Type.Elephant");
		case Marker.Type.Giraffe:
			return MultiLanguage.get("Marker.Type.Giraffe");
		case Marker.Type.Lion:
			return MultiLanguage.get("Marker.Type.Lion");
		case Marker.Type.Chicken:
			return MultiLanguage.get("Marker.Type.Chicken");
		case Marker.Type.Monkey:
			return MultiLanguage.get("Marker.Type.Monkey");
		}
		return string.Empty;
	}

	public static void saveRandomMissionTag(){
		
		MissionTag lastRandomMission = (MissionTag)SecurePlayerPrefs.GetInt(GameConfig.PrefTag_MissionTag);
		
		MissionTag randomMissionTag;
		int missionCount = SecurePlayerPrefs.GetInt(GameConfig.PrefTag_MissionCount);

		missionCount++;
		// The increment here is local only; when the stored count was 1, the next mission is
		// always KillMany_OtherMarkers, otherwise tags 0 to 5 are drawn until one differs from the
		// last.
		if (missionCount == 2) {
			randomMissionTag = MissionTag.KillMany_OtherMarkers;
		} else {
			do { 
				randomMissionTag = (MissionTag)Random.Range(0,6);
			} while(randomMissionTag == lastRandomMission);
		}

		// Integer Random.Range excludes its upper bound, so KillMany_SomeMarker stores 1 or 2
		// while the other two cases store 0, 1 or 2.
		switch (randomMissionTag) {
		case MissionTag.KillMany_SomeMarker:
			int random = Random.Range(1, 3);
			SecurePlayerPrefs.SetInt (GameConfig.PrefTag_MissionMarker1, random);
			break;
		case MissionTag.Kill_SomeMarker_by_SomeMarker:
			random = Random.Range(0, 3);
			SecurePlayerPrefs.SetInt (GameConfig.PrefTag_MissionMarker1, random);
				random = Random.Range(0, 3);
			SecurePlayerPrefs.SetInt (GameConfig.PrefTag_MissionMarker2, random);
			break;
		case MissionTag.KillMany_by_SomeMarker:
			random = Random.Range(0, 3);
			SecurePlayerPrefs.SetInt (GameConfig.PrefTag_MissionMarker1, random);
			break;
		}

		// The time is stored as the decimal text of DateTime.ToBinary, so readers must parse a
		// long and pass it to DateTime.FromBinary.
		long currentTime = System.DateTime.UtcNow.ToBinary ();
		SecurePlayerPrefs.SetString (GameConfig.PrefTag_MissionUpdateTime, currentTime.ToString());
		SecurePlayerPrefs.SetInt (GameConfig.PrefTag_MissionTag, (int)randomMissionTag);
		// This re-reads and increments the stored count, which is what persists the increment; the
		// local missionCount is never written.
		increasePrefValue (GameConfig.PrefTag_MissionCount);
		SecurePlayerPrefs.Save ();
	}
}
