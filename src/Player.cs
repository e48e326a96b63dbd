/*
 * Defines the move sources a Board can use: a remote opponent fed by NetworkManager RPCs, and a
 * local AI that searches on a background thread. All of them share the static isHaveNewResult
 * flag. StartTurn clears it, and the source sets it once GetResultMarker and GetResultPosition
 * hold a move.
 */
using UnityEngine;
using System;

public abstract class Player {
	protected Board board;
	/// <summary>
	/// Static, so one flag serves every Player instance.
	/// </summary>
	public static bool isHaveNewResult;

	public Player() {
		isHaveNewResult = false;
	}

	public virtual void StartTurn() {
		isHaveNewResult = false;
	}
	public abstract int GetResultMarker();
	public abstract MarkerPosition GetResultPosition();
}

public class Player_Network : Player {

    private static int resultMarkerUID;
    private static MarkerPosition resultMarkerPosition;

    public Player_Network(Board _board) {
        board = _board;
    }

	//통신으로 받아온 데이터이기 때문에 별짓 할 필요가 없다. NetworkManager가 알아서 동작한다.
    //단지 보드에서 두 명 다 차례가 오면 동작 신호는 보낸다.
	public override void StartTurn() {
		base.StartTurn();
		// The remote side receives the local move only when its own turn starts; if there is no
		// last move, nothing is sent.
		if( board.lastMovedMarker != null ) {
			NetworkManager.NotifyPlayerMove(board.lastMovedMarker, board.lastMovedPosition);
		}
    }

	/// <summary>
	/// Called from the move RPC with coordinates that are already mirrored.
	/// </summary>
	public static void SetResultMove(int markerUID, int positionX, int positionY) {
        Player.isHaveNewResult = true;
        resultMarkerUID = markerUID;
        resultMarkerPosition = new MarkerPosition(positionX, positionY);
    }

    public override int GetResultMarker() {
        return resultMarkerUID;
    }

    public override MarkerPosition GetResultPosition() {
        return resultMarkerPosition;
    }

}

public class Player_AI : Player {

	private enum Type { Stupid = 0, Normal, Smart };
	protected int aiDepth;

	private Type type;
	protected GameAI gameAI = new GameAI();

	public Player_AI(Board _board, bool isStageMode) {
		board = _board;

        int straightLoseCount = SecurePlayerPrefs.GetInt(GameConfig.PrefTag_StraightLoseCount);
		int straightWinCount = SecurePlayerPrefs.GetInt(GameConfig.PrefTag_StraightWinCount);
		int rand = UnityEngine.Random.Range(0, 100);
		
		// Difficulty from rand in 0..99: always Normal with a Monkey on the board; after 3+
		// straight wins, Stupid for 0..5 (6%); after 2+ straight losses, Stupid for 0..95 (96%);
		// always Smart in stage mode; otherwise Stupid for 0..10 (11%). Wins are checked before
		// losses.
		if( board.isExistMarkerType(Marker.Type.Monkey) ) {
			type = Type.Normal;
		} else if( straightWinCount >= 3 ) {
			if( rand <= 5 ) {
				type = Type.Stupid;
			} else {
				type = Type.Smart;
			}
		} else if( straightLoseCount >= 2 ) {
		    if( rand <= 95 ) {
		    	type = Type.Stupid;
		    } else {
		    	type = Type.Smart;
			}
		} else if( isStageMode ) {
			type = Type.Smart;
        } else {
            if( rand <= 10 ) {
                type = Type.Stupid;
            } else {
				type = Type.Smart;
			}
        }
	}

	//AI가 생각이 끝나서 결과 데이터를 만드는 제일 궁극적인 부분임.
	public override void StartTurn() {
		base.StartTurn();
		// No search starts once the game is finished, so the flag stays cleared.
		if( board.logic.isGameFinished ) return;

		// The depth is drawn before the worker thread starts, and the thread only reads it.
		aiDepth = getDepth();
		System.Threading.Thread thread = new System.Threading.Thread(processGameAI_thread);
		thread.Start();
	}

	private int getDepth() {
        int rand = UnityEngine.Random.Range(0, 100);
        switch( type ) {
        case Type.Stupid : {
            // rand 0..50 gives depth 2 (51%); otherwise depth 3.
            if( rand <= 50 ) return 2;
			else return 3;
        }
        case Type.Normal: {
            // 0..80 gives depth 3 (81%); otherwise depth 4.
            if( rand <= 80 ) return 3;
            else return 4;
		}
        case Type.Smart : {
			// 0..33 gives 3, 34..80 gives 4, and 81..99 gives 5 only while timeRemainingPlayer2 is
			// at least 60, otherwise 4.
			if(rand <= 33)		return 3;
			else if(rand <= 80)	return 4;
			else if(board.timeRemainingPlayer2 < 60) return 4;
			else                return 5;
		}
		default : return 4;
		}
    }

	public void processGameAI_thread() {
		gameAI.startSearch(board.logic, aiDepth, false);
		// The flag is raised only after startSearch has returned.
		Player.isHaveNewResult = true;
    }

    public override int GetResultMarker() {
        return gameAI.resultMarker;
    }

    public override MarkerPosition GetResultPosition() {
        return gameAI.resultPosition.Clone();
    }
}
