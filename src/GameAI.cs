/*
 * Picks a move for one side by alpha-beta search over copies of a BoardLogic. startSearch stores
 * the side to play as isStartPlayer1 and expands the root into child boards, mapping each child to
 * the moving piece's UID and destination. It scores each child with alpha_beta_pruning and stores
 * the best move in resultMarker and resultPosition, setting isHaveNewResult. Every score,
 * including finished games, is taken from isStartPlayer1's view, so startSearch must set it before
 * alpha_beta_pruning or getHeuristicValue is used.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class GameAI
{
    /// <summary>
    /// Bounds of the search window and starting best scores; they lie beyond the ±10000 given to
    /// finished games.
    /// </summary>
    public const int maxint = 100000;
    public const int minint = -100000;

    bool isStartPlayer1;

    public int resultMarker;
    public MarkerPosition resultPosition;
    public bool isHaveNewResult;

    /// <summary>
    /// Filled only for root children. BoardLogic keeps reference equality, so each child board is
    /// its own key.
    /// </summary>
    Dictionary<BoardLogic, int> dictMarker = new Dictionary<BoardLogic, int>();
    Dictionary<BoardLogic, MarkerPosition> dictPosition = new Dictionary<BoardLogic, MarkerPosition>();

    /// <summary>
    /// The lion outweighs all other starting pieces combined (5000 against 125), so losing it
    /// dominates the material sum.
    /// </summary>
    public int getHeuristicMarkerValue(Marker.Type markerType)
    {
        int value = 0;
        switch (markerType)
        {
            case Marker.Type.Lion:
                {
                    value = 5000;
                    break;
                }
            case Marker.Type.Elephant:
                {
                    value = 50;
                    break;
                }
            case Marker.Type.Giraffe:
                {
                    value = 50;
                    break;
                }
            case Marker.Type.Chick:
                {
                    value = 25;
                    break;
                }
            case Marker.Type.Chicken:
                {
                    value = 35;
                    break;
                }
            case Marker.Type.Monkey:
                {
                    value = 100;
                    break;
                }
            default:
                {
                    value = 0;
                    break;
                }
        }

        return value;
    }

    public int getHeuristicValue(BoardLogic node)
    {
        // A finished game scores ±10000 whatever the remaining depth, so wins found at different
        // depths rank equally.
        if (node.isGameFinished)
        {
            if(node.isWinPlayer1 == isStartPlayer1)
            {
                // 승리
                return 10000;
            }
            else
            {
                //패배
                return - 10000;
            }
        }

        int ret = 0;

        // Passes false so that every hand piece counts. Example: capturing an opponent chick adds
        // 25 plus 1 for holding it and removes 25 from the opponent's side, +51 before the
        // positional terms.
        List<MarkerLogic> markers = node.getMarkersForPlayer(isStartPlayer1, false);

        // 1) 내 기물 보유 현황
        foreach (MarkerLogic m in markers)
        {
            ret += getHeuristicMarkerValue(m.markerType);

            if (node.inactiveList.Contains(m))
            {
                ret += 1;
            }
        }

        // 2) 상대 기물 보유 현황
        List<MarkerLogic> markersOpponents = node.getMarkersForPlayer(!isStartPlayer1, false);
        foreach (MarkerLogic m in markersOpponents)
        {
            ret -= getHeuristicMarkerValue(m.markerType);

            // 상대가 보유하고 있는 기물은 감점
            if (node.inactiveList.Contains(m))
            {
                ret -= 1;
            }
        }

        // 3) 킬 mate 상황 가중치
        List<MarkerLogic> markerActives = node.getMarkersForPlayer_active(isStartPlayer1);
        List<MarkerLogic> markerOpponentActives = node.getMarkersForPlayer_active(!isStartPlayer1);
        // Each own/opponent pair adds 3 if the own piece can capture and subtracts 3 if it can be
        // captured. A further +2 is added each time an own piece's raw reach covers this piece's
        // square.
        foreach (MarkerLogic m in markerActives)
        {
            // 4) 킬할 수 있는 상황을 체크
            foreach (MarkerLogic m2 in markerOpponentActives)
            {
                if (node.isCanKill(m, m2) == true)
                {
                    ret += 3;
                }
                if (node.isCanKill(m2, m) == true)
                {
                    ret -= 3;
                }
            }

            // 5) mate 상황을 체크하자. 모든 기물이 상대방 기물 위치를 포함하고 있으면 가중치 추가
            foreach (MarkerLogic m2 in markerActives)
            {
                HashSet<MarkerPosition> movables = m2.getMovablePositions(node);

                foreach (MarkerPosition movable in movables)
                {
                    if(m.position == movable)
                    {
                        ret += 2;
                    }
                }
            }
        }

        // 6) 전체 인원의 기동성 체크
        HashSet<MarkerPosition> actionablesAll = new HashSet<MarkerPosition>();
        foreach (MarkerLogic m2 in markerActives)
        {
            actionablesAll.UnionWith(m2.getMovablePositions(node));
        }

        HashSet<MarkerPosition> actionablesOpponents = new HashSet<MarkerPosition>();
        foreach (MarkerLogic m2 in markerOpponentActives)
        {
            actionablesOpponents.UnionWith(m2.getMovablePositions(node));
        }
        // Mobility is the count of distinct squares each side's grid pieces can reach; hand pieces
        // do not count.
        ret += actionablesAll.Count;
        ret -= actionablesOpponents.Count;

        return ret;
    }

    /// <summary>
    /// Hand pieces are deduplicated by type through getMarkersForPlayer's default. Each child is a
    /// separate Clone in which the piece is found again by UID, because the clone's pieces are new
    /// objects.
    /// </summary>
    List<BoardLogic> getChildNodes(BoardLogic node, bool isPlayer1, bool isMakeDict=false)
    {
        List<BoardLogic> childs = new List<BoardLogic>();
        List<MarkerLogic> markers = node.getMarkersForPlayer(isPlayer1);

        foreach (MarkerLogic m in markers)
        {
            HashSet<MarkerPosition> movables = node.getMovablePositionsFor(m);

            foreach (MarkerPosition movable in movables)
            {
                // 2) m을 movable로 이동시켜보자
                BoardLogic boardLogic = node.Clone();
                boardLogic.moveTo(boardLogic.getMarker(m.GetUID()), movable.Clone());

                childs.Add(boardLogic);
                
                if(isMakeDict == true)
                {
                    dictMarker.Add(boardLogic, m.GetUID());
                    // The destination is cloned again so that the stored result does not share the
                    // object the child board now uses as the piece's position.
                    dictPosition.Add(boardLogic, movable.Clone());
                }
            }
        }

        return childs;
    }

    public void startSearch(BoardLogic board, int depth, bool isPlayer1)
    {
        dictMarker.Clear();
        dictPosition.Clear();

        isStartPlayer1 = isPlayer1;

        List<BoardLogic> childs = getChildNodes(board, isPlayer1, true);

        // The best score so far is passed as alpha to the next child, so later siblings are cut
        // off once they cannot beat it; on a tie the earlier child is kept.
        int maxAlpha = minint;

        int heuristicValue;

        BoardLogic result = null;

        foreach (BoardLogic logic in childs)
        {
            heuristicValue = alpha_beta_pruning(logic, depth - 1, maxAlpha, maxint, !isPlayer1);

            if (heuristicValue > maxAlpha)
            {
                maxAlpha = heuristicValue;
                result = logic;
            }
        }

        #region 쉬운 AI 가 킹 버리는 경우
        // When every root move scores at or below minus the lion value, e.g. -10000 for a forced
        // loss seen by a depth-4 search, the search reruns at depth 2 and that result replaces
        // this one.
        if (depth > 2 && maxAlpha <= - getHeuristicMarkerValue(Marker.Type.Lion) )
        {
            // depth 를 줄여서 다시 재탐색
            startSearch(board, 2, isPlayer1);
            return;
        }
        #endregion

        // 다음 돌 결정
        resultMarker = dictMarker[result];
        resultPosition = dictPosition[result];
        isHaveNewResult = true;
    }

    public int alpha_beta_pruning(BoardLogic node, int depth, int a, int b, bool isPlayer1)
    {
        // Leaves are scored at depth 0, or when the move just made ended the game.
        if (depth == 0 || node.isGameFinished == true)
        {
            return getHeuristicValue(node);
        }

        // The side equal to isStartPlayer1 maximizes and the other minimizes. A node with no legal
        // moves returns minint or maxint unchanged.
        if (isPlayer1 == isStartPlayer1)
        {
            int heuristicValue = minint;
            // isMakeDict stays false below the root, so the dictionaries describe only first
            // moves.
            List<BoardLogic> childs = getChildNodes(node, isPlayer1);
            foreach (BoardLogic logic in childs)
            {
                heuristicValue = Math.Max(heuristicValue, alpha_beta_pruning(logic, depth - 1, a, b, !isPlayer1));
                a = Math.Max(a, heuristicValue);
                if (b <= a)
                    break;
            }
            return heuristicValue;
        }
        else
        {
            int heuristicValue = maxint;
            List<BoardLogic> childs = getChildNodes(node, isPlayer1);
            foreach (BoardLogic logic in childs)
            {
                heuristicValue = Math.Min(heuristicValue, alpha_beta_pruning(logic, depth - 1, a, b, !isPlayer1));
                b = Math.Min(b, heuristicValue);
                if (b <= a)
                    break;
            }
            return heuristicValue;
        }
    }
}
