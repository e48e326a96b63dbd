/*
 * Holds the rules state of one game: a maxX by maxY grid of pieces in markerXY and one shared hand
 * list, inactiveList, holding captured pieces under their new owner. moveTo is the entry point for
 * a move: a piece in the hand goes through makeMarkerActive as a drop onto an empty square, and a
 * piece on the grid goes through moveFromTo. moveFromTo checks legality with isMovable, performs
 * capture, promotion and demotion, sets the result flags and updates the repetition tracking. The
 * query methods list pieces and legal squares for move generation, Clone copies a position for
 * GameAI's search, and getEncodingData packs the piece states into one ulong.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BoardLogic {

    /// <summary>
    /// Result flags written by moveFromTo. isExistKill and killedMarkerType describe only the
    /// latest move, while the finish flags, once raised, are not cleared by any method here.
    /// </summary>
    public bool isGameFinished;
    public bool isWinPlayer1;
    public bool isExistKill;

    public bool isLionKilled;
    public Marker.Type killedMarkerType;

    /// <summary>
    /// Captured pieces of both sides together; ownership is told by each piece's isPlayer1, which
    /// is switched to the capturer on capture.
    /// </summary>
    public List<MarkerLogic> inactiveList = new List<MarkerLogic>();
    public MarkerLogic[,] markerXY = new MarkerLogic[MarkerPosition.maxX, MarkerPosition.maxY];

    public BoardLogic()
    {
        isGameFinished = false;

        // The whole grid is already null from the array's creation.
        for (int x = 0; x < MarkerPosition.maxX; x++)
        {
            for (int y = 0; y < MarkerPosition.maxY; y++)
            {
                markerXY[x, y] = null;
            }
        }
    }

    /// <summary>
    /// Copies the grid and the hand piece by piece with MarkerLogic.Clone, so the copy's pieces are
    /// distinct objects and callers must look them up again, e.g. by UID. The repetition fields are
    /// not copied, so a clone starts with repeatCount 0 and no previous moves.
    /// </summary>
    public BoardLogic Clone()
    {
        BoardLogic bl = new BoardLogic();
        for (int x = 0; x < MarkerPosition.maxX; x++)
        {
            for (int y = 0; y < MarkerPosition.maxY; y++)
            {
                if(this.markerXY[x,y] != null)
                {
                    bl.markerXY[x, y] = this.markerXY[x, y].Clone();
                }
            }
        }

        foreach(MarkerLogic markerLogic in this.inactiveList)
        {
            bl.inactiveList.Add(markerLogic.Clone());
        }

        bl.isGameFinished = this.isGameFinished;
        bl.isWinPlayer1 = this.isWinPlayer1;
        bl.isExistKill = this.isExistKill;
        bl.isLionKilled = this.isLionKilled;
        bl.killedMarkerType = this.killedMarkerType;
        return bl;
    }

    public void addMarker(MarkerLogic marker)
    {
        // A piece outside the grid, or aimed at an occupied square, is ignored without error, so
        // the first piece added to a square keeps it.
        if (marker.position.x < 0 || marker.position.x >= MarkerPosition.maxX)
        {
            return;
        }
        if (marker.position.y < 0 || marker.position.y >= MarkerPosition.maxY)
        {
            return;
        }

        if (isExistSamePosition(marker.position) == false)
        {
            markerXY[marker.position.x, marker.position.y] = marker;
        }
    }

    private bool isExistSamePosition(MarkerPosition position)
    {
        //x,,y 에 이미 무언가 있다면 true
        if (markerXY[position.x, position.y] == null)
        {
            return false;
        }
        else
        {
            return true;
        }
    }

    private bool isMovable(MarkerPosition from, MarkerPosition to)
    {
        if(from.x < 0 || to.x < 0 || from.y < 0 || to.y < 0)
        {
            return false;
        }

        if (from.x >= MarkerPosition.maxX || to.x >= MarkerPosition.maxX || from.y >= MarkerPosition.maxY || to.y >= MarkerPosition.maxY)
        {
            return false;
        }

        MarkerLogic mFrom = markerXY[from.x, from.y];
        MarkerLogic mTo = markerXY[to.x, to.y];


        // 1) x,y 로 옮겨질 수 있는지 확인
        if (mFrom == null)
        {
            return false;
        }

        HashSet<MarkerPosition> movablePositions = mFrom.getMovablePositions(this);
        // Contains depends on MarkerPosition's equality, so a newly built position with the same
        // coordinates has to compare equal to the one in the set.
        if (movablePositions.Contains(to) == false)
        {
            return false;
        }

        // include situation that mTo == null
        // 2) 우리 편이 아니어야 함 (이동시 말을 따고 가니까?)
        if (mTo != null && mFrom.isPlayer1 == mTo.isPlayer1)
        {
            return false;
        }

        // 3) 반복하다 걸리면 이동할 수 없다
        if (isBlockedByRepeat(mFrom, to) == true)
        {
            return false;
        }


        return true;
    }

    /// <summary>
    /// Counts consecutive back-and-forth moves. At 2, a piece may no longer return to the square it
    /// just came from.
    /// </summary>
    int repeatCount;
    /// <summary>
    /// Each side remembers the UID of the piece it last moved without capturing and the square that
    /// piece left; quiet moves are compared against these.
    /// </summary>
    int prevUidPlayer1 = -1;
    int prevUidPlayer2 = -1;
    MarkerPosition prevFromPositionPlayer1 = new MarkerPosition(-1, -1);
    MarkerPosition prevFromPositionPlayer2 = new MarkerPosition(-1, -1);

    /// <summary>
    /// Worked example: P1 lion (1,0) to (1,1), P2 chick A to B, P1 lion back to (1,0) gives count
    /// 1, P2 chick back to A gives count 2. The lion may now not step to (1,1), the square it just
    /// left, though any other move is still allowed.
    /// </summary>
    public bool isBlockedByRepeat(MarkerLogic mFrom, MarkerPosition to)
    {
        // Captures are never blocked. The isActive check comes first so that an off-grid target is
        // not used as a grid index.
        if (to.isActive() == true && markerXY[to.x, to.y] != null)
        {
            return false;
        }

        // 3) 반복하다 걸리면 이동할 수 없다
        if (repeatCount == 2)
        {
            if (mFrom.isPlayer1)
            {
                if (prevUidPlayer1 == mFrom.GetUID() && prevFromPositionPlayer1 == to)
                {
                    return true;
                }
            }
            else
            {
                if (prevUidPlayer2 == mFrom.GetUID() && prevFromPositionPlayer2 == to)
                {
                    return true;
                }
            }
        }

        return false;
    }

    public bool moveTo(MarkerLogic marker, MarkerPosition to)
    {
        // Membership in inactiveList decides between a drop and a grid move, so a piece must never
        // be in the hand and on the grid at the same time.
        if(inactiveList.Contains(marker))
        {
            return makeMarkerActive(marker, to);
        }
        else
        {
           return moveFromTo(marker.position, to);
        }
    }

    public bool moveFromTo(MarkerPosition from, MarkerPosition to)
    {
        if(isMovable(from, to) == false)
        {
            return false;
        }

        MarkerLogic mFrom = markerXY[from.x, from.y];
        MarkerLogic mTo = markerXY[to.x, to.y];

        // Reset on every legal grid move so that the flag reflects only this move.
        isExistKill = false;
        if (mTo != null)
        {
            isExistKill = true;
            killedMarkerType = mTo.markerType;

            // The captured piece changes sides before going to the hand, so the capturer can drop
            // it later.
            mTo.isPlayer1 = mFrom.isPlayer1;
            // 기물 주인 뺏은 상황 설정
            mTo.setInactive();
            inactiveList.Add(mTo);
        }

        // 본진 진입의 경우 병아리 > 닭이 되는 경우
        if (mFrom.markerType == Marker.Type.Chick)
        {
            if (mFrom.isPlayer1 && to.y == 3)
            {
                mFrom.markerType = Marker.Type.Chicken;
            }
            else if (mFrom.isPlayer1 == false && to.y == 0)
            {
                mFrom.markerType = Marker.Type.Chicken;
            }
        }
        if (mTo != null)
        {
            //잡힌 닭은 병아리로 바뀜
            if (mTo.markerType == Marker.Type.Chicken)
            {
                mTo.markerType = Marker.Type.Chick;
            }
        }


        // 이동하기
        markerXY[from.x, from.y] = null;
        markerXY[to.x, to.y] = mFrom;
        mFrom.position = to;


        // 3) 게임 승패 계산
        if (mTo != null && mTo.markerType == Marker.Type.Lion)
        {
            isGameFinished = true;
            isWinPlayer1 = mFrom.isPlayer1;

            isLionKilled = true;
        }
        else if( getMarkersForPlayer(!mFrom.isPlayer1).Count == 0)
        {
            isGameFinished = true;
            isWinPlayer1 = mFrom.isPlayer1;
        }

        // 게임 승패 한번 더 계산
        if (mFrom.markerType == Marker.Type.Lion)
        {
            if( (mFrom.isPlayer1 && mFrom.position.y == 3) ||
                (mFrom.isPlayer1 == false && mFrom.position.y == 0))
            {
                // 라이온 킬가능한 말이 없으면 승리
                List<MarkerLogic> markerKillers = getMarkersForPlayer_active(!mFrom.isPlayer1);

                bool isKillable = false;
                
                // playerB의 말들 중에 
                foreach(MarkerLogic markerKiller in markerKillers)
                {
                    // playerA의 라이온을 쓰러뜨릴 수 있으면 바로 탈출
                    if ( isCanKill(markerKiller, mFrom) == true)
                    {
                        isKillable = true;
                        break;
                    }
                }

                if (isKillable == false)
                {
                    isGameFinished = true;
                    isWinPlayer1 = mFrom.isPlayer1;
                }
            }
        }


        // 2) 반복 판정
        // 잡았으면 반복 횟수 초기화
        if (mTo != null)
        {
            repeatCount = 0; 
        }
        else
        {
            // 1p가 이동
            if (mFrom.isPlayer1)
            {
                if (prevUidPlayer1 == mFrom.GetUID() && prevFromPositionPlayer1 == to)
                {
                    repeatCount++;
                }
                else
                {
                    repeatCount = 0;
                }
                prevUidPlayer1 = mFrom.GetUID();
                prevFromPositionPlayer1 = from;
            }
            else
            {
                if (prevUidPlayer2 == mFrom.GetUID() && prevFromPositionPlayer2 == to)
                {
                    repeatCount++;
                }
                else
                {
                    repeatCount = 0;
                }
                prevUidPlayer2 = mFrom.GetUID();
                prevFromPositionPlayer2 = from;
            }
        }

        return true;
    }

    /// <summary>
    /// Drops clear isExistKill but neither update the repetition state nor check for a win.
    /// </summary>
    public bool makeMarkerActive(MarkerLogic marker, MarkerPosition to)
    {
        // 1) 비활성화 상태가 아니라면
        if (inactiveList.Contains(marker) == false)
        {
            return false;
        }

        // 2) 다른 기물이 있는 경우
        if (isExistSamePosition(to) == true)
        {
            return false;
        }

        isExistKill = false;

        inactiveList.Remove(marker);
        // 4) 위치를 새로 잡는다
        marker.position = to;
        markerXY[marker.position.x, marker.position.y] = marker;
        return true;
    }

    /// <summary>
    /// Every empty grid square; these are the drop targets of a hand piece.
    /// </summary>
    public HashSet<MarkerPosition> getPositionsEmpty()
    {
        HashSet<MarkerPosition> emptys = new HashSet<MarkerPosition>();

        for (int x = 0; x < MarkerPosition.maxX; x++)
        {
            for (int y = 0; y < MarkerPosition.maxY; y++)
            {
                if (markerXY[x, y] == null)
                {
                    emptys.Add(new MarkerPosition(x, y));
                }
            }
        }

        return emptys;
    }

    /// <summary>
    /// A hand piece may go to any empty square. A grid piece keeps only those squares in its reach
    /// that are empty or hold an enemy and are not blocked by repetition, the same conditions
    /// isMovable applies.
    /// </summary>
    public HashSet<MarkerPosition> getMovablePositionsFor(MarkerLogic marker)
    {
        // 비활성화 상태인 경우
        if(inactiveList.Contains(marker))
        {
            // 비활성화 상태면 비어있는 곳에 대한 정보만 넘겨주도록 해보자
            return getPositionsEmpty();
        }
        else
        {
            HashSet<MarkerPosition> ret = new HashSet<MarkerPosition>();
            HashSet<MarkerPosition> movables = marker.getMovablePositions(this);

            foreach (MarkerPosition movable in movables)
            {
                MarkerLogic mto = markerXY[movable.x, movable.y];

                if (mto == null || mto.isPlayer1 != marker.isPlayer1)
                {
                    if (isBlockedByRepeat(marker, movable) == false)
                    {
                        ret.Add(movable);
                    }
                }
            }

            return ret;
        }
    }

    /// <summary>
    /// The default isUniqueInactive true lists at most one hand piece per type, so move generation
    /// does not produce identical drops twice.
    /// </summary>
    public List<MarkerLogic> getMarkersForPlayer(bool isPlayer1, bool isUniqueInactive=true)
    {
        List<MarkerLogic> ret = new List<MarkerLogic>();

        ret.AddRange(getMarkersForPlayer_active(isPlayer1));
        ret.AddRange(getMarkersForPlayer_inactive(isPlayer1, isUniqueInactive));

        return ret;
    }

    public List<MarkerLogic> getMarkersForPlayer_active(bool isPlayer1)
    {
        List<MarkerLogic> ret = new List<MarkerLogic>();

        for (int x = 0; x < MarkerPosition.maxX; x++)
        {
            for (int y = 0; y < MarkerPosition.maxY; y++)
            {
                MarkerLogic m = markerXY[x, y];

                if (m != null)
                {
                    if (m.isPlayer1 == isPlayer1)
                    {
                        ret.Add(m);
                    }
                }
            }
        }

        return ret;
    }

    /// <summary>
    /// With isUniqueInactive, the first hand piece of each type in list order is kept: holding
    /// chick, chick, giraffe yields one chick and the giraffe.
    /// </summary>
    public List<MarkerLogic> getMarkersForPlayer_inactive(bool isPlayer1, bool isUniqueInactive=true)
    {
        List<MarkerLogic> ret = new List<MarkerLogic>();
        List<MarkerLogic> inactives = new List<MarkerLogic>();

        foreach (MarkerLogic m in this.inactiveList)
        {
            if (m.isPlayer1 == isPlayer1)
            {
                if(isUniqueInactive == true)
                {
                    bool isDuplicated = false;
                    foreach(MarkerLogic inact in inactives)
                    {
                        if(inact.markerType == m.markerType)
                        {
                            isDuplicated = true;
                            break;
                        }
                    }

                    if(isDuplicated == false)
                    {
                        ret.Add(m);
                        inactives.Add(m);
                    }
                }
                else 
                {
                    ret.Add(m);                    
                }
            }
        }

        return ret;
    }

    /// <summary>
    /// True when marker's square is among markerKiller's legal destinations. A hand piece as killer
    /// only gets empty squares, so it can never reach an occupied one.
    /// </summary>
    public bool isCanKill(MarkerLogic markerKiller, MarkerLogic marker)
    {
        HashSet<MarkerPosition> movables = getMovablePositionsFor(markerKiller);

        foreach (MarkerPosition m in movables)
        {
            if (marker.position == m)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Searches the grid first and then the hand, returning null when no piece has that UID.
    /// </summary>
    public MarkerLogic getMarker(int uid)
    {
        for (int x = 0; x < MarkerPosition.maxX; x++)
        {
            for (int y = 0; y < MarkerPosition.maxY; y++)
            {
                if (markerXY[x, y] != null)
                {
                    if (markerXY[x, y].GetUID() == uid)
                    {
                        return markerXY[x, y];
                    }
                }
            }
        }

        foreach (MarkerLogic m in inactiveList)
        {
            if (m.GetUID() == uid)
            {
                return m;
            }
        }

        return null;
    }

    /// <summary>
    /// Codes above maxPositionIndex are resolved by type among isPlayer1's hand pieces, returning
    /// null if none matches. Board codes return the piece on that square whatever its owner, or
    /// null for an empty square.
    /// </summary>
    public MarkerLogic getMarker(int positionIndex, bool isPlayer1)
    {
        // inactiveList에서 어떤 말인지 구해야함

        if (positionIndex > MarkerPosition.maxPositionIndex)
        {
            // InActive 상태일 수 있으니까 타입으로 구할 것
            Marker.Type type = MarkerLogic.getMarkerTypeFromPositionIndex(positionIndex);

            List<MarkerLogic> markers = getMarkersForPlayer_inactive(isPlayer1);
            foreach (MarkerLogic marker in markers)
            {
                if (marker.markerType == type)
                {
                    return marker;
                }
            }
        }
        else
        {
            MarkerPosition positionNext = new MarkerPosition(positionIndex);

            return markerXY[positionNext.x, positionNext.y];
        }

        return null;
    }

    /// <summary>
    /// Lists each side's active pieces as text, using MarkerLogic's string form.
    /// </summary>
    public string DebugPrint1()
    {
        string str = string.Empty;

        str += "P1==>";
        List<MarkerLogic> commonMarkers = getMarkersForPlayer_active(true);
        foreach (MarkerLogic commonMarker in commonMarkers)
        {
            str += " " + commonMarker;
        }

        str += "P2==>";
        commonMarkers = getMarkersForPlayer_active(false);
        foreach (MarkerLogic commonMarker in commonMarkers)
        {
            str += " " + commonMarker;
        }
        
        return str;
    }

    /// <summary>
    /// Packs a pair of pieces into 6-bit fields at markerIndex*EncodingSize, with the target
    /// player's piece first. For example, pair index 6 uses bits 36-41 and 42-47.
    /// </summary>
    void appendEncodingData(int markerIndex, bool isTargetPlayer1, ref ulong data)
    {
        // Pieces are looked up by UID, so UIDs markerIndex and markerIndex+1 must both exist in
        // this board, or the getEncodingData call on them fails.
        MarkerLogic m1 = getMarker(markerIndex);
        MarkerLogic m2 = getMarker(markerIndex+1);

        ulong code1 = m1.getEncodingData(isTargetPlayer1);
        ulong code2 = m2.getEncodingData(isTargetPlayer1);

        int beginPos = markerIndex * MarkerLogic.EncodingSize;

        //순서 정렬
        if (m1.isPlayer1 == isTargetPlayer1)
        {
            data |= code1 << (beginPos % 64);
            data |= code2 << ((beginPos + MarkerLogic.EncodingSize) % 64);
        }
        else
        {
            data |= code2 << (beginPos % 64);
            data |= code1 << ((beginPos + MarkerLogic.EncodingSize) % 64);
        }
    }

    public ulong getEncodingData(bool isTargetPlayer1)
    {
        // Four pairs starting at UIDs 0, 2, 4 and 6 fill eight fields.
        ulong data = 0;

        appendEncodingData(0, isTargetPlayer1, ref data);
        appendEncodingData(2, isTargetPlayer1, ref data);
        appendEncodingData(4, isTargetPlayer1, ref data);
        appendEncodingData(6, isTargetPlayer1, ref data);

        return data;
    }
}
