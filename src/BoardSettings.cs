/*
 * Carries the setup for a new game: both clocks, the chosen stage, the first mover, stage mode,
 * the starting pieces and an opening message. setDefaultMarkerLogics appends one side's four
 * standard pieces on the same squares BoardGibo uses, and setMaxTime fills one side's clock. Each
 * call affects only the side passed in, so both sides need their own call. The clocks stay at 0
 * until setMaxTime runs, and calling setDefaultMarkerLogics twice for one side adds its pieces
 * twice.
 */
using UnityEngine;
using System.Collections.Generic;

public class BoardSettings
{
    // 시간 설정
    const float MaxTime = 120.0f;
    public float timePlayer1 = 0;
    public float timePlayer2 = 0;

    // 스테이지 선택되어있는지
    public int stageIndex = 0;

    // 선공은 누구?
    public bool isTurnPlayer1 = false;

    // 스테이지 모드인지
    public bool isStageMode = false;

    // 마커 포지션
    public List<MarkerLogic> markerLogics = new List<MarkerLogic>();

    // 게임 작동시 시작 멘트
    public string startMessage = string.Empty;

    public void setDefaultMarkerLogics(bool isPlayer1)
    {
        if (isPlayer1)
        {
            markerLogics.Add(new MarkerLogic(true, Marker.Type.Lion, new MarkerPosition(1, 0)));
            markerLogics.Add(new MarkerLogic(true, Marker.Type.Elephant, new MarkerPosition(0, 0)));
            markerLogics.Add(new MarkerLogic(true, Marker.Type.Giraffe, new MarkerPosition(2, 0)));
            markerLogics.Add(new MarkerLogic(true, Marker.Type.Chick, new MarkerPosition(1, 1)));
        }
        else
        {
            markerLogics.Add(new MarkerLogic(false, Marker.Type.Lion, new MarkerPosition(1, 3)));
            markerLogics.Add(new MarkerLogic(false, Marker.Type.Elephant, new MarkerPosition(2, 3)));
            markerLogics.Add(new MarkerLogic(false, Marker.Type.Giraffe, new MarkerPosition(0, 3)));
            markerLogics.Add(new MarkerLogic(false, Marker.Type.Chick, new MarkerPosition(1, 2)));
        }
    }

    public void setMaxTime(bool isPlayer1)
    {
        if (isPlayer1)
        {
            timePlayer1 = MaxTime;
        }
        else
        {
            timePlayer2 = MaxTime;
        }
    }
}
