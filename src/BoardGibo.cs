/*
 * Replays a recorded match one step at a time on a board of Marker views. prepareGame parses the
 * record from a GroupMember, builds a fresh BoardLogic with the standard eight-piece setup, binds
 * the first eight pooled Marker objects to those pieces, and resets the clocks and history.
 * onClickGibo_next applies move currentMoveIndex through logic.moveTo and pushes enough state onto
 * eight parallel stacks to undo it. onClickGibo_prev pops those stacks and rebuilds the previous
 * position by writing the grid directly. Both refresh the clocks, piece views, hand overlays and
 * move counter and flip isTurnPlayer1, so prepareGame must run before either button handler.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class BoardGibo : MonoBehaviour {

    private static BoardGibo instance = null;
    /// <summary>
    /// Finds the scene's BoardGibo on first access and caches it; while none exists it stays null
    /// and the search is repeated on the next access.
    /// </summary>
    public static BoardGibo Instance {
        get {
            if (instance == null) {
                instance = (BoardGibo)FindObjectOfType(typeof(BoardGibo));
            }
            return instance;
        }
    }

    public Marker markerPrefab;
    /// <summary>
    /// Pool of Marker views, created once on the first prepareGame and reused by later calls; entry
    /// i shows the i-th piece of the setup list.
    /// </summary>
    List<Marker> markerList = new List<Marker>();

    public Text textTimePlayer1;
    public Text textTimePlayer2;
    public Text textTitle;
    public Text textTitleTime;
    public Text textMoveIndex;

    public bool isTurnPlayer1 = false;
    public BoardLogic logic;

    /// <summary>
    /// Six hand-count overlays: entries 0-2 are player 1's Chick, Elephant and Giraffe and entries
    /// 3-5 are player 2's, in that order, so the list must hold at least six objects.
    /// </summary>
    public List<GameObject> markerDoubles;

    private MoveData_ForGibo moveData;
    private int currentMoveIndex;

    /// <summary>
    /// The eight stacks below form one undo record per applied move. They are always pushed and
    /// popped together, so each holds exactly currentMoveIndex entries.
    /// </summary>
    private Stack<MarkerPosition> prevMarkerPositions;
    private Stack<MarkerPosition> nextMarkerPositions;
    private Stack<MarkerLogic> prevMarkers;
    private Stack<MarkerLogic> nextMarkers;
    private Stack<Marker.Type> prevMarkerTypes;
    private Stack<Marker.Type> nextMarkerTypes;
    private Stack<float> times1;
    private Stack<float> times2;

    public float timeRemainingPlayer1;
    public float timeRemainingPlayer2;

    public void prepareGame(GroupMember member)
    {
        int i = 0;
        // Views are built only while the pool is empty, so a second prepareGame rebinds the
        // existing objects instead of creating more.
        if(markerList.Count ==0)
        {
            // 마커 생성
            for (i = 0; i < Board.TotalMarker; i++)
            {
                Marker m = Instantiate(markerPrefab, Vector3.zero, Quaternion.identity) as Marker;
                m.transform.SetParent(this.transform);

                // 리스트에 넣기
                markerList.Add(m);
            }
        }

        // 기보 파싱
        moveData = new MoveData_ForGibo();
        moveData.parseEncodingData(member.recentGibo);

        // 기보 타이틀 세팅
        textTitle.text = string.Format( MultiLanguage.get("gibo_title") ,member.nickname);
        // Shows the record's update time, converted to local time, as year-month-day hour:minute.
        textTitleTime.text = string.Format("{0:yyyy}-{0:MM}-{0:dd} {0:HH}:{0:mm}", moveData.updateTime.ToLocalTime());

        // 게임 로직 세팅
        logic = new BoardLogic();

        // These are the same starting squares as BoardSettings.setDefaultMarkerLogics, alternating
        // between the sides; this order fixes which pooled Marker shows which piece.
        List<MarkerLogic> markers = new List<MarkerLogic>();
        // 마커 로직 세팅
        markers.Add(new MarkerLogic(true, Marker.Type.Lion, new MarkerPosition(1, 0)));
        markers.Add(new MarkerLogic(false, Marker.Type.Lion, new MarkerPosition(1, 3)));
        markers.Add(new MarkerLogic(true, Marker.Type.Elephant, new MarkerPosition(0, 0)));
        markers.Add(new MarkerLogic(false, Marker.Type.Elephant, new MarkerPosition(2, 3)));
        markers.Add(new MarkerLogic(true, Marker.Type.Giraffe, new MarkerPosition(2, 0)));
        markers.Add(new MarkerLogic(false, Marker.Type.Giraffe, new MarkerPosition(0, 3)));
        markers.Add(new MarkerLogic(true, Marker.Type.Chick, new MarkerPosition(1, 1)));
        markers.Add(new MarkerLogic(false, Marker.Type.Chick, new MarkerPosition(1, 2)));

        i = 0;
        foreach (MarkerLogic markerLogic in markers)
        {
            logic.addMarker(markerLogic);
            // Requires Board.TotalMarker to be at least eight, or this index runs past the pool.
            Marker m = markerList[i++];
            m.logic = markerLogic;
        }

        UpdateByLogic();

        // Both clocks start at 120 seconds (shown as 02:00) and afterwards follow the record's
        // timeList as moves are stepped.
        timeRemainingPlayer1 = 120;
        timeRemainingPlayer2 = 120;
        updateTimeLabel();

        // The turn starts with the record's first mover and is toggled on every step in either
        // direction. getMarker relies on this to pick the correct side's hand piece.
        isTurnPlayer1 = moveData.isStartPlayer1;

        prevMarkerPositions = new Stack<MarkerPosition>();
        nextMarkerPositions = new Stack<MarkerPosition>();
        prevMarkers = new Stack<MarkerLogic>();
        nextMarkers = new Stack<MarkerLogic>();
        prevMarkerTypes = new Stack<Marker.Type>();
        nextMarkerTypes = new Stack<Marker.Type>();
        times1 = new Stack<float>();
        times2 = new Stack<float>();

        currentMoveIndex = 0;

        updateMoveIndex();

        foreach (Marker m in markerList)
        {
            m.GetComponent<Animator>().enabled = false;
        }
    }

    void updateMoveIndex()
    {
        // Shows applied moves over total moves, e.g. 3 / 40 after three forward steps through a
        // 40-move record.
        textMoveIndex.text = string.Format("{0} / {1}", currentMoveIndex, moveData.startPositionIndexList.Count);
    }

    void updateTimeLabel()
    {
        int min, sec;

        // Seconds are truncated to whole numbers: 113.7 becomes 113 and is shown as 01:53.
        min = (int)timeRemainingPlayer1 / 60;
        sec = (int)timeRemainingPlayer1 % 60;
        textTimePlayer1.text = string.Format("{0:D2}:{1:D2}", min, sec);

        min = (int)timeRemainingPlayer2 / 60;
        sec = (int)timeRemainingPlayer2 % 60;
        textTimePlayer2.text = string.Format("{0:D2}:{1:D2}", min, sec);
    }

    void UpdateByLogic()
    {
        foreach (Marker m in markerList)
        {
            m.UpdateByLogic(true);
        }

        updateMarkerDoubles();
    }

    void updateMarkerDoubles()
    {
        // Passes false so that duplicate hand pieces are all counted; the deduplicated list could
        // never reach two of one type.
        List<MarkerLogic> markers = logic.getMarkersForPlayer_inactive(true, false);

        updateMarkerDouble(markers, Marker.Type.Chick, markerDoubles[0]);
        updateMarkerDouble(markers, Marker.Type.Elephant, markerDoubles[1]);
        updateMarkerDouble(markers, Marker.Type.Giraffe, markerDoubles[2]);

        markers = logic.getMarkersForPlayer_inactive(false, false);
        updateMarkerDouble(markers, Marker.Type.Chick, markerDoubles[3]);
        updateMarkerDouble(markers, Marker.Type.Elephant, markerDoubles[4]);
        updateMarkerDouble(markers, Marker.Type.Giraffe, markerDoubles[5]);
    }

    void updateMarkerDouble(List<MarkerLogic> markers, Marker.Type type, GameObject doubleUI)
    {
        int count = 0;
        foreach (MarkerLogic m in markers)
        {
            if (m.markerType == type)
            {
                count++;
            }
        }

        // The overlay appears only when a player holds exactly two pieces of the type and is
        // hidden otherwise. For example, two captured chicks held by player 1 turn on
        // markerDoubles[0] with the _2 sprite.
        if (count == 2)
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

    public void onClickGibo_prev()
    {
        // The click sound plays even when already at move 0 and nothing is undone.
        Manager.playSound(Manager.AudioClipTag.ButtonClick1);

        if (0 < currentMoveIndex)
        {
            // Pops in the same order that the next step pushed: mover and captured piece, their
            // squares, their types before the move, then both clocks.
            MarkerLogic mPrev = prevMarkers.Pop();
            MarkerLogic mNext = nextMarkers.Pop();

            MarkerPosition prevPosition = prevMarkerPositions.Pop();
            MarkerPosition nextPosition = nextMarkerPositions.Pop();

            Marker.Type prevType = prevMarkerTypes.Pop();
            Marker.Type nextType = nextMarkerTypes.Pop();
            timeRemainingPlayer1 = times1.Pop();
            timeRemainingPlayer2 = times2.Pop();

            // 로직 정리
            logic.markerXY[nextPosition.x, nextPosition.y] = null;

            // Restoring the saved type undoes a chick promotion made by this move.
            mPrev.position = prevPosition;
            mPrev.markerType = prevType;

            // A start square off the grid means the move was a drop from the hand, so the mover
            // goes back to inactiveList instead of the grid.
            if(prevPosition.isActive())
            {
                logic.markerXY[prevPosition.x, prevPosition.y] = mPrev;
            }
            else
            {
                // killed case
                logic.inactiveList.Add(mPrev);
            }

            // A captured piece is restored by moving it from the hand back to its square. Its
            // owner is flipped back because a capture hands it to the capturer, and its type
            // because a captured chicken is demoted.
            if (mNext != null)
            {
                // After the capture mNext sits in inactiveList, so moveTo takes the
                // makeMarkerActive path, which also removes it from the hand.
                logic.moveTo(mNext, nextPosition);
                mNext.isPlayer1 = ! mNext.isPlayer1;
                mNext.markerType = nextType;
            }

            updateTimeLabel();
            UpdateByLogic();

            currentMoveIndex--;
            updateMoveIndex();

            isTurnPlayer1 = !isTurnPlayer1;
        }
    }

    public void onClickGibo_next()
    {
        // Does nothing, not even the sound, once every recorded move has been applied.
        if(currentMoveIndex < moveData.startPositionIndexList.Count)
        {
            Manager.playSound(Manager.AudioClipTag.Play_markerDown);

            int positionCode = moveData.startPositionIndexList[currentMoveIndex];
            // A start code above the board range names a hand piece of the mover's side by type; a
            // board code returns whatever stands on that square.
            MarkerLogic mPrev = logic.getMarker(positionCode, isTurnPlayer1);

            MarkerPosition positionPrev = new MarkerPosition(positionCode);

            positionCode = moveData.endPositionIndexList[currentMoveIndex];
            // Null when the destination is empty, which covers quiet moves and drops; otherwise
            // this is the piece about to be captured.
            MarkerLogic mNext = logic.getMarker(positionCode, isTurnPlayer1);
            MarkerPosition positionNext = new MarkerPosition(positionCode);

            // 스택에 일단 넣기
            prevMarkers.Push(mPrev);
            prevMarkerPositions.Push(positionPrev);
            // The type is saved before moveTo because moveFromTo may promote a chick.
            prevMarkerTypes.Push(mPrev.markerType);

            nextMarkers.Push(mNext);
            // Marker.Type.Size marks "no capture"; onClickGibo_prev never uses it because mNext is
            // null in that case.
            nextMarkerTypes.Push(mNext != null ? mNext.markerType : Marker.Type.Size);
            nextMarkerPositions.Push(positionNext);

            // A clone is passed because moveFromTo and makeMarkerActive keep the given object as
            // the piece's position. Without the clone, that position would be the same object as
            // the one pushed on nextMarkerPositions.
            logic.moveTo(mPrev, positionNext.Clone());

            // The clocks are saved before being overwritten so that the previous step can restore
            // them.
            times1.Push(timeRemainingPlayer1);
            times2.Push(timeRemainingPlayer2);

            // Only the mover's clock takes the recorded value. For example, if timeList[0] is 113,
            // player 1's first move changes that clock from 120 to 113.
            if (isTurnPlayer1)
            {
                timeRemainingPlayer1 = moveData.timeList[currentMoveIndex];
            }
            else
            {
                timeRemainingPlayer2 = moveData.timeList[currentMoveIndex];
            }

            updateTimeLabel();
            UpdateByLogic();

            currentMoveIndex++;
            updateMoveIndex();

            isTurnPlayer1 = !isTurnPlayer1;
        }
    }
}
