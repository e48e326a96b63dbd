/*
 * Runs one match on the board, from setup to result. `prepareGame` binds a reused pool of marker
 * views to the settings' marker logic and resets the clocks, the selection and the move recorders.
 * `Update` runs the current player's clock, creates player 2 (computer or network) on the first
 * playing frame, and applies player 2's moves when the shared `Player.isHaveNewResult` flag is
 * raised. Player 1 plays by clicks: a first click selects a marker and a second asks `BoardLogic`
 * to move it. Each move then passes through `setLastMove`, `setTurn` and `UpdateByLogic`. The
 * match ends in `setFinalResult`, reached from a finished board, a clock at zero or a flag click;
 * it records stats, plays the end banner and sends the result.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SocialPlatforms;

public class Board : MonoBehaviour {
	/// <summary>
	/// `reverseMarkerUIDs` scans only this many entries of `markerList`, although `prepareGame`
	/// pools 12 views.
	/// </summary>
	public const int TotalMarker = 8;

	public Marker markerPrefab;
	public GameObject selectedIndicator;

	public Text textTimePlayer1;
	public Text textTimePlayer2;

	public Animator timerPlayer1;
	public Animator timerPlayer2;

	/// <summary>
	/// Written by `setLastMove` after each move and cleared by `prepareGame`.
	/// </summary>
	public MarkerLogic lastMovedMarker;
	public MarkerPosition lastMovedPosition;

	/// <summary>
	/// Null from `prepareGame` until the first frame where `isPlaying` is true; `Update` then
	/// creates it.
	/// </summary>
	private Player player2;
	private Marker selectedMarker;

	private GamePlayData gamePlayData;

	public bool isTurnPlayer1;
	private List<Marker> markerList = new List<Marker>();
	
	public BoardLogic logic;
	public List<GameObject> markerDoubles;
	public List<Image> markerAlphas;

	/// <summary>
	/// Both recorders are null in stage mode, so every use of them checks for null first.
	/// </summary>
	private MoveData_ForAI moveData_forAI;
	private MoveData_ForGibo moveData_ForGibo;

	public float timeRemainingPlayer1;
	public float timeRemainingPlayer2;
	/// <summary>
	/// `MaxValue` marks that no pause has been recorded; `OnApplicationPause` ignores a resume
	/// while it holds.
	/// </summary>
	private DateTime pauseTime = DateTime.MaxValue;

	private BoardSettings boardSettings;

	private static Board instance = null;
	/// <summary>
	/// Found with `FindObjectOfType` on first access and cached for later calls.
	/// </summary>
	public static Board Instance
	{
		get
		{
			if (instance == null)
				instance = FindObjectOfType(typeof(Board)) as Board;
			return instance;
		}
	}

	public void prepareGame(BoardSettings _boardSettings)
	{
		boardSettings = _boardSettings;

		// Twelve views are created only on the first call and reused afterwards. `markerLogics`
		// must hold no more than twelve entries, or the binding loop indexes past the pool.
		if (markerList.Count == 0)
		{
			for (int i = 0; i < 12; ++i)
			{
				Marker marker = Instantiate(markerPrefab, Vector3.zero, Quaternion.identity) as Marker;
				marker.transform.SetParent(transform);
				markerList.Add(marker);
			}
		}

		player2 = null;
		selectedMarker = null;

		lastMovedMarker = null;
		lastMovedPosition = null;

		gamePlayData = new GamePlayData(boardSettings);
		logic = new BoardLogic();

		// Every view is hidden and unbound first, so views left over from a previous match stay
		// hidden. Lookups skip views whose logic is null.
		foreach (Marker marker in markerList)
		{
			marker.logic = null;
			marker.gameObject.SetActive(false);
		}

		int markerIndex = 0;
		// Each logic is bound to the next pool view in settings order. Active ones go onto the
		// board and inactive ones into `inactiveList`; both kinds get a visible view.
		foreach (MarkerLogic tempLogic in boardSettings.markerLogics)
		{
			if (tempLogic.isActive())
				logic.addMarker(tempLogic);
			else
				logic.inactiveList.Add(tempLogic);

			Marker marker = markerList[markerIndex++];
			marker.logic = tempLogic;
			marker.gameObject.SetActive(true);

			// The animator is turned off so no last-move highlight carries over from the previous
			// match.
			marker.GetComponent<Animator>().enabled = false;
		}

		// In stage mode UIDs are assigned as 1, 2, 3… in settings order, after the markers are
		// bound.
		if (boardSettings.isStageMode)
		{
			int uid = 1;
			foreach (MarkerLogic tempLogic in boardSettings.markerLogics)
				tempLogic.SetUID(uid++);
		}

		// Clears any selection and hides the tile overlays before the first draw.
		setSelectedMarker(null);
		UpdateByLogic();

		timeRemainingPlayer1 = boardSettings.timePlayer1;
		timeRemainingPlayer2 = boardSettings.timePlayer2;
		updateTimeLabel();

		isTurnPlayer1 = boardSettings.isTurnPlayer1;

		timerPlayer1.Play("PlayTimerOff");
		timerPlayer2.Play("PlayTimerOff");

		if (boardSettings.isStageMode)
		{
			moveData_forAI = null;
			moveData_ForGibo = null;
		}
		else
		{
			moveData_forAI = new MoveData_ForAI();
			moveData_ForGibo = new MoveData_ForGibo();
			moveData_ForGibo.isStartPlayer1 = isTurnPlayer1;
		}

		// While `startMessage` is non-empty, `isPlaying` is false, so the clock, player 2 creation
		// and clicks all wait until OK clears it.
		if (boardSettings.startMessage.Length > 0)
		{
			MessageBox.show(boardSettings.startMessage, MessageBox.Type.OK);
			MessageBox.callbackOK = onStartMessageOK;
		}
	}

	void onStartMessageOK()
	{
		boardSettings.startMessage = string.Empty;
	}

	/// <summary>
	/// Swaps the UIDs of the first two markers of this type found among the first `TotalMarker`
	/// views. With fewer than two such markers nothing changes.
	/// </summary>
	void reverseMarkerUIDs(Marker.Type markerType)
	{
		MarkerLogic first = null;
		for (int i = 0; i < TotalMarker; ++i)
		{
			if (markerList[i].logic.markerType == markerType)
			{
				if (first == null)
				{
					first = markerList[i].logic;
				}
				else
				{
					MarkerLogic second = markerList[i].logic;
					int first_UID = first.GetUID();
					int second_UID = second.GetUID();
					first.SetUID(second_UID);
					second.SetUID(first_UID);
					break;
				}
			}
		}
	}
	
	/// <summary>
	/// Applies the swap to every type from 0 up to, but not including, `Marker.Type.Size`.
	/// </summary>
	public void reverseMarkerUIDs()
	{
		for (int i = 0; i < (int)Marker.Type.Size; ++i)
		{
			reverseMarkerUIDs((Marker.Type)i);
		}
	}

	/// <summary>
	/// When the peer leaves during a live match, player 2 is replaced with a computer player, so
	/// the match continues.
	/// </summary>
	public void OnOtherPlayerDisconnected()
	{
		if (gameObject.activeSelf == false)
			return;

		if (isGameFinished())
			return;

		makePlayer2(true);
	}

	public bool isGameFinished()
	{
		// `MatchAnimation.isPlaying` is also true during the start banner, so the match counts as
		// finished, and the clock and clicks stay frozen, until that banner ends.
		return logic.isGameFinished || timeRemainingPlayer1 <= 0 || timeRemainingPlayer2 <= 0 || MatchAnimation.isPlaying();
	}

	public bool isPlaying()
	{
		if (NetworkManager.Instance.isWaitingPeer)
			return false;
		if (isGameFinished())
			return false;
		if (boardSettings.startMessage.Length > 0)
			return false;
		return true;
	}

	void makePlayer2(bool isAI)
	{
		if (isAI)
		{
			FiveRocksUnity.FiveRocks.TrackEvent("Play", "Player_ai");
			if (boardSettings.isStageMode)
			{
				player2 = new Player_AI(this, boardSettings.isStageMode);
			}
			else
			{

				// `Random.Range` with ints excludes the upper bound, so the roll is 1 to 99.
				// Values up to 70 choose `Player_SuperAI`, 70 of 99 rolls, about 71%.
				if (UnityEngine.Random.Range(1, 100) <= 70)
					player2 = new Player_SuperAI(this, boardSettings.isStageMode);
				else
					player2 = new Player_AI(this, boardSettings.isStageMode);
			}
		}
		else
		{
			FiveRocksUnity.FiveRocks.TrackEvent("Play", "Player_network");
			player2 = new Player_Network(this);
		}

		// If player 2 owns the first turn, its turn starts as soon as it is created.
		if (isTurnPlayer1 == false)
			player2.StartTurn();
	}

	void OnApplicationPause(bool isPause)
	{
		if (isPause)
		{
			pauseTime = DateTime.UtcNow;
		}
		else
		{
			// Resume without a recorded pause, or outside play, is ignored.
			if (pauseTime == DateTime.MaxValue || !isPlaying())
				return;

			TimeSpan span = (DateTime.UtcNow - pauseTime);
			float deltaTime = (float)span.TotalSeconds;

			// A pause of 5 seconds or more ends the match as disconnected. A shorter one is
			// charged to the current player's clock; for example, 3.2 s during player 1's turn
			// subtracts 3.2 from `timeRemainingPlayer1`.
			if (deltaTime >= 5f)
			{
				MatchAnimation.endMatch(MatchAnimation.TextType.Disconnected, boardSettings.isStageMode);
			}
			else
			{
				applyDeltaTime(deltaTime);
			}
		}
	}

	void Update()
	{
		if (!(isPlaying()))
			return;

		// Player 2 is created lazily: a computer player when no peer is connected, a network
		// player otherwise. `setTurn` then starts the matching timer animation.
		if (player2 == null)
		{
			makePlayer2( !NetworkManager.isPeerConnected );
			setTurn(isTurnPlayer1);
		}

		applyDeltaTime(Time.deltaTime);

		// `isHaveNewResult` is a shared static flag raised for player 2's move. It is cleared
		// first so the move is applied only once.
		if (Player.isHaveNewResult)
		{
			Player.isHaveNewResult = false;

			Manager.playSound(Manager.AudioClipTag.Play_markerDown);

			MarkerLogic markerLogic = logic.getMarker(player2.GetResultMarker());
			// The record takes the start index before `moveTo` and the end index after it.
			if (moveData_ForGibo != null)
				moveData_ForGibo.setStartPositionIndex(markerLogic);
			logic.moveTo(markerLogic, player2.GetResultPosition());
			if (moveData_ForGibo != null)
				moveData_ForGibo.setEndPositionIndex(markerLogic);
			if (moveData_ForGibo != null)
				moveData_ForGibo.setTime(isTurnPlayer1 ? timeRemainingPlayer1 : timeRemainingPlayer2);

			setLastMove(markerLogic, player2.GetResultPosition());
			// After player 2's move the turn returns to player 1. No `StartTurn` call is needed
			// here, because player 1 moves through clicks.
			setTurn(!isTurnPlayer1);
			UpdateByLogic();
		}
	}

	void applyDeltaTime(float deltaTime)
	{
		if (!isPlaying())
			return;

		// Only the current player's clock runs, clamped at 0.
		if (isTurnPlayer1)
			timeRemainingPlayer1 = Mathf.Max(timeRemainingPlayer1 - deltaTime, 0f);
		else
			timeRemainingPlayer2 = Mathf.Max(timeRemainingPlayer2 - deltaTime, 0f);

		// `isWin` is true when player 2's clock ran out. Once a clock hits 0, `isPlaying` turns
		// false, so later calls return early and this result is set only once.
		if (timeRemainingPlayer1 <= 0 || timeRemainingPlayer2 <= 0)
			setFinalResult((timeRemainingPlayer2 <= 0));

		updateTimeLabel();
	}

	bool isPlayerAI()
	{
		if (player2 == null)
			return false;
		// The `is` test is also true for any type derived from `Player_AI`.
		return (player2 is Player_AI);
	}

	public void setFinalResult(bool isWin)
	{
		// Saving is suspended while results are processed, then re-enabled and done once at the
		// end.
		SecurePlayerPrefs.isSaveDisable = true;

		if (boardSettings.isStageMode)
		{
			// `stageIndex` is zero-based, so index 0 is reported as "stage_1".
			string event_name_stage = string.Format("stage_{0}", (boardSettings.stageIndex + 1).ToString());

			if (isWin)
				FiveRocksUnity.FiveRocks.TrackEvent("Play", "GameResult_Stage", "Win", event_name_stage);
			else
				FiveRocksUnity.FiveRocks.TrackEvent("Play", "GameResult_Stage", "Lose", event_name_stage);
		}
		else if (isPlayerAI())
		{
			if (isWin)
				FiveRocksUnity.FiveRocks.TrackEvent("Play", "GameResult_AI", "Win");
			else
				FiveRocksUnity.FiveRocks.TrackEvent("Play", "GameResult_AI", "Lose");
		}

		gamePlayData.isWin = isWin;
		// Truncated to whole seconds; for example, 42.9 becomes 42.
		gamePlayData.myRemainingTime = (int)timeRemainingPlayer1;
		// A win on the board without the lion killed is the lion reaching the far end.
		gamePlayData.isWinByLionMoveToEnd = logic.isGameFinished && !logic.isLionKilled;
		gamePlayData.processFinalResult();

		MatchAnimation.TextType textType;
		// A loss shows the time-over text only when player 1's clock is at 0; board losses and
		// flags show the plain loss text.
		if (isWin)
			textType = MatchAnimation.TextType.YouWin;
		else if (timeRemainingPlayer1 <= 0)
			textType = MatchAnimation.TextType.YouLoseWithTimeover;
		else
			textType = MatchAnimation.TextType.YouLose;

		MatchAnimation.endMatch(textType, boardSettings.isStageMode);

		if (isWin)
		{
			// Move data for the computer player is sent only after a win.
			if (moveData_forAI != null)
				StartCoroutine(moveData_forAI.sendMoveData(isPlayerAI()));
		}
		if (moveData_ForGibo != null)
			moveData_ForGibo.isWinPlayer1 = isWin;
		if (moveData_ForGibo != null)
			moveData_ForGibo.sendMoveData();

		if (boardSettings.isStageMode)
		{
			if (isWin == true)
			{
				// Reads the stored value after `processFinalResult` has run for this result.
				int lastUnlockedStage_real = SecurePlayerPrefs.GetInt(GameConfig.PrefTag_LastUnlockedStage);

				Dictionary<string, object> dic = new Dictionary<string, object>();
				dic.Add("nickname", GameData.getNickname());
				dic.Add("lastUnlockedStage", lastUnlockedStage_real);
				NetworkManager.sendPacketAsync("setGameResult_stage", dic);
			}
		}
		else
		{
			Dictionary<string, object> dic = new Dictionary<string, object>();
			dic.Add("nickname", GameData.getNickname());
			dic.Add("isWin", isWin ? 1 : 0);
			NetworkManager.sendPacketAsync("setGameResult", dic);
		}

		SecurePlayerPrefs.isSaveDisable = false;
		SecurePlayerPrefs.Save();
	}

	void updateTimeLabel()
	{
		// For example, 125.7 s becomes 125, shown as 02:05.
		int min = (int)timeRemainingPlayer1 / 60;
		int sec = (int)timeRemainingPlayer1 % 60;
		textTimePlayer1.text = string.Format("{0:D2}:{1:D2}", min, sec);

		min = (int)timeRemainingPlayer2 / 60;
		sec = (int)timeRemainingPlayer2 % 60;
		textTimePlayer2.text = string.Format("{0:D2}:{1:D2}", min, sec);
	}
	
	/// <summary>
	/// Called after every move: redraws all views, refreshes the count badges, and ends the match
	/// when the logic reports it finished.
	/// </summary>
	void UpdateByLogic()
	{		
		foreach (Marker marker in markerList)
			marker.UpdateByLogic(false);

		updateMarkerDoubles();

		if (logic.isGameFinished)
			setFinalResult(logic.isWinPlayer1);
	}

	void updateMarkerDoubles()
	{
		// Inactive markers of player 1 feed badges 0–3 and those of player 2 feed badges 4–7, each
		// group in the order Chick, Elephant, Giraffe, Monkey.
		List<MarkerLogic> list = logic.getMarkersForPlayer_inactive(true, false);
		updateMarkerDouble(list, Marker.Type.Chick, markerDoubles[0]);
		updateMarkerDouble(list, Marker.Type.Elephant, markerDoubles[1]);
		updateMarkerDouble(list, Marker.Type.Giraffe, markerDoubles[2]);
		updateMarkerDouble(list, Marker.Type.Monkey, markerDoubles[3]);
		list = logic.getMarkersForPlayer_inactive(false, false);
		updateMarkerDouble(list, Marker.Type.Chick, markerDoubles[4]);
		updateMarkerDouble(list, Marker.Type.Elephant, markerDoubles[5]);
		updateMarkerDouble(list, Marker.Type.Giraffe, markerDoubles[6]);
		updateMarkerDouble(list, Marker.Type.Monkey, markerDoubles[7]);
	}

	void updateMarkerDouble(List<MarkerLogic> markers, Marker.Type type, GameObject doubleUI)
	{
		int count = 0;
		foreach (MarkerLogic logic in markers)
		{
			if (logic.markerType == type)
				count++;
		}

		// A badge shows only for two or more markers of one type; four or more all use the "4"
		// sprite.
		if (count >= 2)
		{
			doubleUI.SetActive(true);
			switch (count)
			{
			case 2:
				doubleUI.GetComponent<Image>().sprite = Resources.Load<Sprite>("Images/play_manyMarkers_2");
				break;
			case 3:
				doubleUI.GetComponent<Image>().sprite = Resources.Load<Sprite>("Images/play_manyMarkers_3");
				break;
			default:
				doubleUI.GetComponent<Image>().sprite = Resources.Load<Sprite>("Images/play_manyMarkers_4");
				break;
			}
		}
		else
		{
			doubleUI.SetActive(false);
		}
	}

	/// <summary>
	/// Returns the first unbound-skipped view whose logic is inactive and matches both type and
	/// owner, or null if there is none.
	/// </summary>
	Marker getMarker_inactive(Marker.Type markerType, bool isPlayer1)
	{
		foreach (Marker marker in markerList)
		{
			if (marker.logic == null)
				continue;

			MarkerLogic logic_temp = marker.logic;
			if (logic_temp.isActive() == false && logic_temp.markerType == markerType && logic_temp.isPlayer1 == isPlayer1)
				return marker;
		}
		return null;
	}

	Marker getMarkerByPosition(MarkerPosition position)
	{
		if (position == null)
			return null;

		foreach (Marker marker in markerList)
		{
			if (marker.logic == null)
				continue;

			// Markers in `inactiveList` are skipped, so only a marker on the board can match a
			// tile.
			if (logic.inactiveList.Contains(marker.logic))
				continue;

			if (marker.logic.position == position)
				return marker;
		}
		return null;
	}

	void setSelectedMarker(Marker marker)
	{
		selectedMarker = marker;

		// Grey covers tiles the marker cannot reach; red marks tiles refused by the repeat rule.
		Color32 normalColor = new Color32(50, 50, 50, 100);
		Color32 noMoveColor = new Color32(255, 0, 0, 100);
		if (selectedMarker != null)
		{
			selectedIndicator.SetActive(true);
			selectedIndicator.transform.position = selectedMarker.transform.position;

			// Every tile is covered first, then reachable tiles and the marker's own tile are
			// uncovered, so an uncovered tile is one it can move to.
			foreach (Image alpha in markerAlphas)
			{
				alpha.gameObject.SetActive(true);
				alpha.color = normalColor;
			}
			HashSet<MarkerPosition> movableSet = logic.getMovablePositionsFor(marker.logic);
			foreach (MarkerPosition pos in movableSet)
				markerAlphas[pos.getIndex()].gameObject.SetActive(false);

			if (marker.logic.isActive())
			{
				markerAlphas[marker.logic.position.getIndex()].gameObject.SetActive(false);

				// Checked only for markers on the board. Every tile refused by the repeat rule is
				// shown again in red, including reachable ones.
				MarkerPosition tempPos = new MarkerPosition();
				for (int i = 0; i < MarkerPosition.maxX; ++i)
				{
					tempPos.x = i;
					for (int j = 0; j < MarkerPosition.maxY; ++j)
					{
						tempPos.y = j;
						bool isBlocked = logic.isBlockedByRepeat(marker.logic, tempPos);
						if (isBlocked)
						{
							markerAlphas[tempPos.getIndex()].color = noMoveColor;
							markerAlphas[tempPos.getIndex()].gameObject.SetActive(true);
						}
					}
				}
			}
		}
		else
		{
			selectedIndicator.SetActive(false);
			foreach (Image alpha in markerAlphas)
				alpha.gameObject.SetActive(false);
		}

		// When player 1 selects a marker, the board encoding and the chosen marker go to the
		// computer-player record and the start index goes to the move record.
		if (marker != null && marker.logic.isPlayer1)
		{
			if (moveData_forAI != null)
				moveData_forAI.setHash(logic.getEncodingData(true));
			if (moveData_forAI != null)
				moveData_forAI.setMarker(marker.logic);
			if (moveData_ForGibo != null)
				moveData_ForGibo.setStartPositionIndex(marker.logic);
		}
	}

	public void onClickedTile(int tileIndex)
	{
		if (!isPlaying())
			return;

		if (isTurnPlayer1 == false)
			return;

		// Tiles are numbered row by row, three per row; for example, `tileIndex` 7 gives x = 1, y
		// = 2.
		MarkerPosition position = new MarkerPosition(tileIndex % 3, tileIndex / 3);

		// The indicator's visibility serves as the selection state: hidden means this click
		// selects, shown means it tries a move.
		if (selectedIndicator.activeSelf == false)
		{
			Marker marker = getMarkerByPosition(position);
			// Only one of player 1's markers on the board can be selected, since `isTurnPlayer1`
			// is true here.
			if (marker != null && marker.logic.isPlayer1 == isTurnPlayer1)
			{
				setSelectedMarker(marker);
			}
		}
		else
		{
			// `moveTo` gets a copy of the position, while `setLastMove` keeps this instance.
			if (logic.moveTo(selectedMarker.logic, position.Clone()))
			{
				if (moveData_ForGibo != null)
					moveData_ForGibo.setEndPositionIndex(selectedMarker.logic);
				if (moveData_ForGibo != null)
					moveData_ForGibo.setTime(isTurnPlayer1 ? timeRemainingPlayer1 : timeRemainingPlayer2);
				
				Manager.playSound(Manager.AudioClipTag.Play_markerDown);

				setLastMove(selectedMarker.logic, position);
				setTurn(!isTurnPlayer1);

				// Player 2 starts before UpdateByLogic, so it is started even on a winning move;
				// a computer player then returns at once.
				player2.StartTurn();

				UpdateByLogic();
			}
			else
			{
				// Only a repeat-rule refusal is explained; any other illegal target simply clears
				// the selection.
				if (logic.isBlockedByRepeat(selectedMarker.logic, position))
				{
					MessageBox.show(MultiLanguage.get("msg_cannotRepeat"), MessageBox.Type.OK);
				}
			}

			// The selection is cleared after every second click, whether or not the move
			// succeeded.
			setSelectedMarker(null);
		}
	}

	void setTurn(bool isPlayer1)
	{
		isTurnPlayer1 = isPlayer1;
		if (isPlayer1)
		{
			timerPlayer1.Play("PlayTimerOn");
			timerPlayer2.Play("PlayTimerOff");
		}
		else
		{
			timerPlayer1.Play("PlayTimerOff");
			timerPlayer2.Play("PlayTimerOn");
		}
	}

	void setLastMove(MarkerLogic markerLogic, MarkerPosition position)
	{
		lastMovedMarker = markerLogic;
		lastMovedPosition = position;

		// Stats are kept for player 1 only: moves per type, kills, distinct attacker–victim type
		// pairs, and whether a Chicken is now on the board.
		if (markerLogic.isPlayer1)
		{
			gamePlayData.moveCountOf[(int)markerLogic.markerType]++;
			if (logic.isExistKill)
			{
				gamePlayData.myKillCount++;
				gamePlayData.killCountOf[(int)markerLogic.markerType]++;

				KeyValuePair<Marker.Type, Marker.Type> killType = new KeyValuePair<Marker.Type, Marker.Type>(markerLogic.markerType, logic.killedMarkerType);
				if (gamePlayData.killTypeHistory.Contains(killType) == false)
					gamePlayData.killTypeHistory.Add(killType);
			}

			List<MarkerLogic> markerLogics = logic.getMarkersForPlayer_active(true);
			foreach (MarkerLogic tempLogic in markerLogics)
			{
				if (tempLogic.markerType == Marker.Type.Chicken)
				{
					gamePlayData.isMadeChicken = true;
					break;
				}
			}
		}

		if (markerLogic.isPlayer1 && moveData_forAI != null)
			moveData_forAI.addData();

		// All highlights are turned off so that only the marker that just moved plays
		// `MarkerLastMove`.
		foreach (Marker marker in markerList)
			marker.GetComponent<Animator>().enabled = false;

		Marker tempMarker = getMarker(markerLogic);

		tempMarker.GetComponent<Animator>().Play("MarkerLastMove");
		tempMarker.GetComponent<Animator>().enabled = true;
	}

	Marker getMarker(MarkerLogic markerLogic)
	{
		foreach (Marker marker in markerList)
		{
			if (marker.logic == markerLogic)
				return marker;
		}
		return null;
	}

	/// <summary>
	/// Toggles the selection: with nothing selected it picks the first inactive marker of this
	/// type, otherwise it deselects.
	/// </summary>
	void onClickedInactive(Marker.Type markerType, bool isPlayer1)
	{
		if (isGameFinished())
			return;

		if (isTurnPlayer1 == false)
			return;

		Manager.playSound(Manager.AudioClipTag.ButtonClick1);

		Marker marker = getMarker_inactive(markerType, isPlayer1);
		if (marker.logic.isPlayer1 == isTurnPlayer1)
		{
			if (selectedIndicator.activeSelf == false)
			{
				setSelectedMarker(marker);
			}
			else
			{
				setSelectedMarker(null);
			}
		}
	}

	public void onClickedInactiveChick(bool isPlayer1)
	{
		onClickedInactive(Marker.Type.Chick, isPlayer1);
	}
	public void onClickedInactiveElephant(bool isPlayer1)
	{
		onClickedInactive(Marker.Type.Elephant, isPlayer1);
	}
	public void onClickedInactiveGiraffe(bool isPlayer1)
	{
		onClickedInactive(Marker.Type.Giraffe, isPlayer1);
	}
	public void onClickedInactiveMonkey(bool isPlayer1)
	{
		onClickedInactive(Marker.Type.Monkey, isPlayer1);
	}

	public void onClickedFlag()
	{
		if (!isPlaying())
			return;

		Manager.playSound(Manager.AudioClipTag.ButtonClick1);

		// Raising the flag is an immediate loss for player 1, and the peer is told afterwards.
		setFinalResult(false);
		NetworkManager.NotifyFlag();
	}

	/// <summary>
	/// Checks every bound view, on the board or inactive.
	/// </summary>
	public bool isExistMarkerType(Marker.Type markerType)
	{
		foreach (Marker marker in markerList)
		{
			if (marker.logic == null)
				continue;

			if (marker.logic.markerType == markerType)
				return true;
		}
		return false;
	}
}
