using UnityEngine;

/// <summary>
/// Stored as an int. GameData.saveRandomMissionTag draws 0 to 5 at random; the rest are set
/// directly (the second mission, the first run's mission and the SNS posting).
/// </summary>
public enum MissionTag
{
	RemainEnoughTime = 0,
	MoveLionToEnd,
	KillMany_SomeMarker,
	Make_Chicken,
	Kill_SomeMarker_by_SomeMarker,
	KillMany_by_SomeMarker,
	KillMany_OtherMarkers,
	GetScore,
	Special_SNS_Posting,
}
