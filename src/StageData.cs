using UnityEngine;

/// <summary>
/// The start settings of each stage against the computer.
/// </summary>
public class StageData
{
	public static BoardSettings getStageSettings(int stageIndex)
	{
		BoardSettings boardSettings = new BoardSettings();
		boardSettings.isStageMode = true;
		boardSettings.stageIndex = stageIndex;
		boardSettings.setDefaultMarkerLogics(true);
		boardSettings.setDefaultMarkerLogics(false);
		boardSettings.setMaxTime(true);
		boardSettings.setMaxTime(false);
		boardSettings.isTurnPlayer1 = true;
		return boardSettings;
	}
}
