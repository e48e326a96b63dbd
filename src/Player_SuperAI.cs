/*
 * Picks the AI's move either from a preloaded table of recorded moves or, when the position is not
 * in the table, from the base class's threaded search at depth 4. The table is a static dictionary
 * keyed by the board's encoded position; each entry lists moves with counts, and getMove picks one
 * at random weighted by those counts. A table move is decoded into the marker to move and its
 * target position, then exposed after a random delay through the static Player.isHaveNewResult
 * flag. isExistHash records which source produced the move, so GetResultMarker and
 * GetResultPosition read from the matching place. loadMoveData must run before any table move can
 * be found.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Player_SuperAI : Player_AI
{
    public Player_SuperAI(Board _board, bool isStageMode)
        : base(_board, isStageMode) { }

    /// <summary>
    /// Shared by all instances and filled only by loadMoveData; while empty, every lookup misses
    /// and the search runs.
    /// </summary>
    private static Dictionary<long, List<DataCount>> dictMoveData = new Dictionary<long, List<DataCount>>();

    bool isExistHash = false;
    int resultMarkerUID;
    MarkerPosition resultMarkerPosition;

    public override void StartTurn()
    {
        //눈치보기
        Player.isHaveNewResult = false;
        if (board.logic.isGameFinished) return;



        // The position hash must be built the same way as the hashes stored by loadMoveData, or
        // lookups miss.
        long encodingData = (long)board.logic.getEncodingData(false);
        int move = getMove(encodingData);

        if (move < 0)
        {
            isExistHash = false;

            // Search path: the depth is set before the thread starts because processGameAI_thread
            // runs on it.
            aiDepth = 4;

            System.Threading.Thread aiThreadObject = new System.Threading.Thread(new System.Threading.ThreadStart(this.processGameAI_thread));
            aiThreadObject.Start();
        }
        else
        {
            isExistHash = true;

            uint _move = (uint)move;

            //< 결과값 박제 >
            Marker.Type markerType;
            MarkerPosition markerPosition = new MarkerPosition();

            // The low 6 bits encode the marker to move; the next field, masked by 4032 and shifted
            // by MarkerLogic.EncodingSize, encodes where it goes.
            uint markerPosition0_6bit = (_move & 63);
            uint markerPosition1_6bit = (_move & 4032) >> MarkerLogic.EncodingSize;

            MarkerLogic.parseEncodingData(markerPosition0_6bit, markerPosition, out markerType);

            //마커를 찾음.
            MarkerLogic markerBehaveTurn = null;
            // An active source position names a marker on the board; otherwise the first inactive
            // marker of the decoded type is used.
            if (markerPosition.isActive())
            {
                markerBehaveTurn = board.logic.getMarker(markerPosition.getIndex(), false);
            }
            else
            {
                List<MarkerLogic> markerInactiveList = board.logic.getMarkersForPlayer_inactive(false, true);
                foreach(MarkerLogic marker in markerInactiveList)
                {
                    if (marker.markerType == markerType)
                    {
                        markerBehaveTurn = marker;
                        break;
                    }
                }
            }


            if(markerBehaveTurn != null)
            {
                resultMarkerUID = markerBehaveTurn.GetUID();

                // markerPosition is reused to decode the target field, so the result is kept via
                // Clone().
                MarkerLogic.parseEncodingData(markerPosition1_6bit, markerPosition, out markerType);
                resultMarkerPosition = markerPosition.Clone();

                board.StartCoroutine(SetNewResultTrue());
            }
        }

        
    }


    public IEnumerator SetNewResultTrue()
    {
        float waitTime = 0f;
        // Random.Range on ints excludes the upper bound, so values 1–99 are drawn and 80 of them,
        // about 81%, give the 2–4 second wait; the rest wait 4–8 seconds.
        if (Random.Range(1, 100) <= 80)
            waitTime = Random.Range(2f, 4f);
        else
            waitTime = Random.Range(4f, 8f);

        yield return new WaitForSeconds(waitTime);

        Player.isHaveNewResult = true;
    }



    public override int GetResultMarker()
    {
        return isExistHash ? resultMarkerUID : gameAI.resultMarker;
    }
    public override MarkerPosition GetResultPosition()
    {
        return isExistHash ? resultMarkerPosition : gameAI.resultPosition;
    }


    //////////////////////////////////////////////////////////////////

    class DataCount
    {
        public int move;
        public int count;
    }

    /// <summary>
    /// Linear search returning the first entry for the move, or null.
    /// </summary>
    static DataCount getDataCount(List<DataCount> list, int move)
    {
        foreach (DataCount dataCount in list)
        {
            if (dataCount.move == move)
                return dataCount;
        }
        return null;
    }

    int getMove(long hash)
    {
        List<DataCount> datacountList;


        if (dictMoveData.ContainsKey(hash))
        {
            datacountList = dictMoveData[hash];
        }
        else
        {
            return -1;
        }



        //list 범위 설정.
        int listRangeMax = 0;
        foreach (DataCount dataCount in datacountList)
        {
            listRangeMax += dataCount.count;
        }


        // Weighted pick: with counts 3 and 1, listRangeMax is 4 and a draw of 1–3 returns the
        // first move, 4 the second. If every count is 0 the draw is 1, nothing matches and -1 is
        // returned.
        int nextAI_move = Random.Range(1, listRangeMax + 1);
        int rate = 0;
        foreach (DataCount dataCnt in datacountList)
        {
            rate += dataCnt.count;
            if (nextAI_move <= rate)
            {
                return dataCnt.move;
            }
        }


        return -1;
    }




    public static void loadMoveData()
    {
        TextAsset asset = Resources.Load("moveData") as TextAsset;
        byte[] bytes = asset.bytes;

        // Each 16-byte record holds two Int32 hash halves, the move and its count; the second half
        // is shifted left 30 bits and ORed with the first.
        for (int i = 0, j = bytes.Length; i < j; i += 16)
        {
            long hash_first_30bit = System.BitConverter.ToInt32(bytes, i);
            long hash_last_30bit = System.BitConverter.ToInt32(bytes, i + 4);
            long hash = (hash_last_30bit << 30) | hash_first_30bit;

            int move = System.BitConverter.ToInt32(bytes, i + 8);
            int count = System.BitConverter.ToInt32(bytes, i + 12);


            // Repeated hashes append to one list, so a position can hold several weighted moves.
            if (dictMoveData.ContainsKey(hash) == false)
            {
                List<DataCount> tempList = new List<DataCount>();
                dictMoveData.Add(hash, tempList);
            }

            List<DataCount> list = dictMoveData[hash];


            DataCount tempDataCount = new DataCount();
            tempDataCount.count = count;
            tempDataCount.move = move;

            list.Add(tempDataCount);
        }
    }
}
