/*
 * Collects one match's statistics and, once the match ends, applies them to saved progress. The
 * settings' isStageMode flag picks the path. A stage win unlocks the next stage, but only when the
 * won stage is the last unlocked one. An online result checks the current mission and updates the
 * win count and the win and lose streak counters.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GamePlayData
{
    /// <summary>
    /// Kept so that the stage-mode flag and the stage index can be read when the result is
    /// processed.
    /// </summary>
    private BoardSettings ref_boardSettings;

    public bool isWin;
    public bool isWinByLionMoveToEnd;
    public bool isMadeChicken;
    public int myRemainingTime;
    public int myKillCount;
    /// <summary>
    /// Arrays are indexed by (int)Marker.Type, one entry for each type before Size.
    /// </summary>
    public int[] moveCountOf = new int[(int)Marker.Type.Size];
    public int[] killCountOf = new int[(int)Marker.Type.Size];
    /// <summary>
    /// Key is the killing type and Value is the killed type, as PrintDebug prints them.
    /// </summary>
    public List<KeyValuePair<Marker.Type, Marker.Type>> killTypeHistory = new List<KeyValuePair<Marker.Type, Marker.Type>>();

    public GamePlayData(BoardSettings boardSettings)
	{
        ref_boardSettings = boardSettings;

        isWin = false;
        isWinByLionMoveToEnd = false;
        isMadeChicken = false;
        myRemainingTime = 0;
        myKillCount = 0;
        for( int i = 0; i < moveCountOf.Length; i++ ){
            moveCountOf[i] = 0;
        }
        for( int i = 0; i < killCountOf.Length; i++ ){
            killCountOf[i] = 0;
        }
    }

    public void processFinalResult(){
        if( ref_boardSettings.isStageMode ){
            processFinalResult_stage();
        }
        else{
            processFinalResult_online();
        }
    }

    public void processFinalResult_online(){
        checkMissionSuccess();
        
        // A win extends the straight-win streak and resets the lose streak to 0; a loss does the
        // reverse.
        if( isWin ){
            GameData.increaseWinningCount();

            GameData.increasePrefValue(GameConfig.PrefTag_StraightWinCount, int.MaxValue);
            SecurePlayerPrefs.SetInt(GameConfig.PrefTag_StraightLoseCount, 0);
        }
        else{
            SecurePlayerPrefs.SetInt(GameConfig.PrefTag_StraightWinCount, 0);
            GameData.increasePrefValue(GameConfig.PrefTag_StraightLoseCount, int.MaxValue);
        }

        // One save covers the mission reward and the streak writes.
        SecurePlayerPrefs.Save();
    }

    public void processFinalResult_stage(){
        if( isWin ){
            int lastUnlockedStage = SecurePlayerPrefs.GetInt(GameConfig.PrefTag_LastUnlockedStage);
            // Replaying an earlier stage unlocks nothing. With last unlocked 4, winning stage 4
            // stores 5, while winning stage 2 leaves 4.
            if( ref_boardSettings.stageIndex == lastUnlockedStage ){
                SecurePlayerPrefs.SetInt(GameConfig.PrefTag_LastUnlockedStage, lastUnlockedStage + 1);
                SecurePlayerPrefs.Save();
            }
        }
    }

    /// <summary>
    /// Reads the saved mission tag. The first switch's missions count only on a win; the second
    /// switch's missions count whether or not the match was won.
    /// </summary>
    private void checkMissionSuccess(){
        MissionTag tag = (MissionTag)SecurePlayerPrefs.GetInt(GameConfig.PrefTag_MissionTag);

        // immediate success //
        bool isMissionSuccess = false;
        if( isWin ){
            switch( tag ){
            case MissionTag.RemainEnoughTime:
                // The mission needs at least 75 units of the player's own time left at the end.
                if( myRemainingTime >= 75 ){
                    isMissionSuccess = true;
                }
                break;
            case MissionTag.MoveLionToEnd:
                if( isWinByLionMoveToEnd ){
                    isMissionSuccess = true;
                }
                break;
            }
        }
        
        // wait until turn ends //
        Marker.Type marker1, marker2;
        int sameCount;
        KeyValuePair<Marker.Type, Marker.Type> killType;
        switch( tag ){
        case MissionTag.KillMany_OtherMarkers:
            if( myKillCount >= 4 ){
                isMissionSuccess = true;
            }
            break;
        case MissionTag.KillMany_SomeMarker:
            marker1 = (Marker.Type)SecurePlayerPrefs.GetInt(GameConfig.PrefTag_MissionMarker1);
            sameCount = 0;
            // Counts kills whose killed type matches the mission marker; two such kills succeed.
            foreach( KeyValuePair<Marker.Type, Marker.Type> _killType in killTypeHistory ){
                if( _killType.Value == marker1 ){
                    sameCount++;
                }
            }
            if( sameCount >= 2 ){
                isMissionSuccess = true;
            }
            break;
        case MissionTag.Make_Chicken:
            if( isMadeChicken ){
                isMissionSuccess = true;
            }
            break;
        case MissionTag.Kill_SomeMarker_by_SomeMarker:
            marker1 = (Marker.Type)SecurePlayerPrefs.GetInt(GameConfig.PrefTag_MissionMarker1);
            marker2 = (Marker.Type)SecurePlayerPrefs.GetInt(GameConfig.PrefTag_MissionMarker2);
            killType = new KeyValuePair<Marker.Type, Marker.Type>(marker1, marker2);
            // Succeeds if any recorded kill has exactly this killer and killed pair, because
            // KeyValuePair compares both members.
            if( killTypeHistory.Contains(killType) ){
                isMissionSuccess = true;
            }
            break;
        case MissionTag.KillMany_by_SomeMarker:
            marker1 = (Marker.Type)SecurePlayerPrefs.GetInt(GameConfig.PrefTag_MissionMarker1);
            // The stored marker value must be a type before Size or this index throws.
            if( killCountOf[(int)marker1] >= 2 ){
                isMissionSuccess = true;
            }
            break;
        }

        // process reward //
        if( isMissionSuccess ){
            GameData.processMissionSuccess(true);
        }
    }

    /// <summary>
    /// Writes every field to the Unity log, including the per-type counters and each kill as
    /// "killer killed victim".
    /// </summary>
    public void PrintDebug(){
        Debug.Log("====================================================");
        Debug.Log("isWin " + isWin);
        Debug.Log("isWinByLionMoveToEnd " + isWinByLionMoveToEnd);
        Debug.Log("isMadeChicken " + isMadeChicken);
        Debug.Log("myRemainingTime " + myRemainingTime);
        Debug.Log("myKillCount " + myKillCount);
        for( int i = 0; i < (int)Marker.Type.Size; i++ ){
            Marker.Type type = (Marker.Type)i;
            Debug.Log(String.Format("type {0}, moveCountOf {1}", type, moveCountOf[i]));
            Debug.Log(String.Format("type {0}, killCount {1}", type, killCountOf[i]));
        }
        foreach( KeyValuePair<Marker.Type, Marker.Type> killDesc in killTypeHistory ){
            Debug.Log(String.Format("{0} killed {1}", killDesc.Key, killDesc.Value));
        }
    }
}
