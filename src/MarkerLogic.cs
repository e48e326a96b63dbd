/*
 * Models one game piece on a 3×4 board: its owner, its type, its square and the squares it may
 * move to. Identity is a per-type, per-side uid, which alone drives Equals, GetHashCode and ==.
 * getEncodingData packs a piece into six bits, and parseEncodingData reads back the low four. Both
 * rely on one position-index table: indices 0–11 are board squares and 12–15 stand for off-board
 * pieces by type.
 */
using UnityEngine;
using System;

public class MarkerLogic
{
    /// <summary>
    /// Width of getEncodingData's value: four bits of position index, one owner bit and one Chicken
    /// bit.
    /// </summary>
    public const int EncodingSize = 6;

    private int uid;

    public bool isPlayer1;
    public Marker.Type markerType;
    public MarkerPosition position;


    /// <summary>
    /// Derives uid from type and side: even for player 1, odd otherwise. For example, a player-2
    /// Giraffe gets 5. Types outside the switch keep the default 0.
    /// </summary>
    public MarkerLogic(bool _isPlayer1, Marker.Type _markerType, MarkerPosition _position)
    {
        isPlayer1 = _isPlayer1;
        markerType = _markerType;
        position = _position;

        // UIDを割り振る
        switch (markerType)
        {
            case Marker.Type.Lion:
                uid = (isPlayer1 ? 0 : 1);
                break;
            case Marker.Type.Elephant:
                uid = (isPlayer1 ? 2 : 3);
                break;
            case Marker.Type.Giraffe:
                uid = (isPlayer1 ? 4 : 5);
                break;
            case Marker.Type.Chick:
                uid = (isPlayer1 ? 6 : 7);
                break;
            case Marker.Type.Monkey:
                uid = (isPlayer1 ? 8 : 9);
                break;
        }
    }

    public MarkerLogic Clone()
    {
        // The constructor recomputes uid from type, so uid is copied across explicitly. The
        // position is cloned so that moving the copy leaves the original in place.
        MarkerLogic cloneObj = new MarkerLogic(isPlayer1, markerType, position.Clone());
        cloneObj.SetUID(uid);
        return cloneObj;
    }

    /// <summary>
    /// 自分とobjが等しくなるかどうかを返します．
    /// </summary>
    public override bool Equals(object obj)
    {
        // 無条件に異なる時
        if (obj == null) return false;

        // Compares uid only, so the same piece on two squares is equal. obj must be a MarkerLogic
        // or the cast throws.
        var target = (MarkerLogic)obj;
        return this.uid == target.uid;
    }

    public int GetUID()
    {
        return uid;
    }

    public void SetUID(int _uid)
    {
        uid = _uid;
    }

    /// <summary>
    /// GHashCodeを使う時はEqualsを上書きしなければならない。これは同じUID符号化＝同一オブジェクトとみなせるから
    /// </summary>
    /// <returns>The hash code.</returns>
    public override int GetHashCode()
    {
        return GetUID();
    }

    void addPositionIfPossible(ref System.Collections.Generic.HashSet<MarkerPosition> positions, int x, int y)
    {
        // Adds (x, y) only when it lies on the board; the HashSet plus MarkerPosition's value
        // equality drops repeats.
        if (0 <= x && x < MarkerPosition.maxX && 0 <= y && y < MarkerPosition.maxY)
            positions.Add(new MarkerPosition(x, y));
    }

    ///<summary>
    /// monkeyの動けるマスを挿入する。引数using_boardLogicが与えられていないと、障害物の考慮はしない。
    /// 返り値は、これより後も挿入するマスがあるかの判断に使用される。
    ///</summary>
    bool addPositionIfPossible_monkey(BoardLogic boardLogic, ref System.Collections.Generic.HashSet<MarkerPosition> positions, int x, int y)
    {
        if (0 <= x && x < MarkerPosition.maxX && 0 <= y && y < MarkerPosition.maxY)
        {
            // Without a board, every in-bounds square is added and true is returned. With one, the
            // first occupied square ends the line and is added only when it holds an opponent.
            // Out-of-bounds squares also return true, but later steps in that line stay out of
            // bounds.
            if (boardLogic != null)
            {
                var boardMarker = boardLogic.markerXY[x, y];
                if (boardMarker != null)
                {
                    if (boardMarker.isPlayer1 != isPlayer1)
                    { //敵を見つけたらそこに行ける（かつそれ以上は行けない）
                        addPositionIfPossible(ref positions, x, y);
                    }
                    return false; // もし空いてないならそれ以上は進めない
                }
            }
            addPositionIfPossible(ref positions, x, y);
        }
        return true; // so far so good
    }

    /// <summary>
    /// Collects target squares from the type's move pattern, clipped to the board. Only Monkey's
    /// vertical lines consult boardLogic; other steps ignore occupancy, so squares held by own
    /// pieces are returned too.
    /// </summary>
    public System.Collections.Generic.HashSet<MarkerPosition> getMovablePositions(BoardLogic boardLogic = null)
    {

        System.Collections.Generic.HashSet<MarkerPosition> ret = new System.Collections.Generic.HashSet<MarkerPosition>();

        if (markerType == Marker.Type.Lion)
        {
            addPositionIfPossible(ref ret, position.x + 1, position.y + 1);
            addPositionIfPossible(ref ret, position.x + 1, position.y);
            addPositionIfPossible(ref ret, position.x + 1, position.y - 1);

            addPositionIfPossible(ref ret, position.x, position.y + 1);
            addPositionIfPossible(ref ret, position.x, position.y - 1);

            addPositionIfPossible(ref ret, position.x - 1, position.y + 1);
            addPositionIfPossible(ref ret, position.x - 1, position.y);
            addPositionIfPossible(ref ret, position.x - 1, position.y - 1);
        }
        else if (markerType == Marker.Type.Elephant)
        {
            addPositionIfPossible(ref ret, position.x + 1, position.y + 1);
            addPositionIfPossible(ref ret, position.x + 1, position.y - 1);

            addPositionIfPossible(ref ret, position.x - 1, position.y + 1);
            addPositionIfPossible(ref ret, position.x - 1, position.y - 1);
        }
        else if (markerType == Marker.Type.Giraffe)
        {
            addPositionIfPossible(ref ret, position.x + 1, position.y);

            addPositionIfPossible(ref ret, position.x, position.y + 1);
            addPositionIfPossible(ref ret, position.x, position.y - 1);

            addPositionIfPossible(ref ret, position.x - 1, position.y);
        }
        else if (markerType == Marker.Type.Chick)
        {
            // Forward is +y for player 1 and −y for player 2.
            if (isPlayer1)
            {
                addPositionIfPossible(ref ret, position.x, position.y + 1);
            }
            else
            {
                addPositionIfPossible(ref ret, position.x, position.y - 1);
            }
        }
        else if (markerType == Marker.Type.Chicken)
        {
            // All orthogonal steps plus only the two forward diagonals.
            if (isPlayer1)
            {
                addPositionIfPossible(ref ret, position.x + 1, position.y + 1);
                addPositionIfPossible(ref ret, position.x - 1, position.y + 1);
            }
            else
            {
                addPositionIfPossible(ref ret, position.x + 1, position.y - 1);
                addPositionIfPossible(ref ret, position.x - 1, position.y - 1);
            }

            addPositionIfPossible(ref ret, position.x + 1, position.y);

            addPositionIfPossible(ref ret, position.x, position.y + 1);
            addPositionIfPossible(ref ret, position.x, position.y - 1);

            addPositionIfPossible(ref ret, position.x - 1, position.y);
        }
        else if (markerType == Marker.Type.Monkey)
        {
            addPositionIfPossible(ref ret, position.x + 1, position.y);
            addPositionIfPossible(ref ret, position.x - 1, position.y);


            // Up to three squares each way along y, stopping at a blocking piece. Example: a
            // Monkey at (1,0) with an enemy at (1,2) yields (0,0), (2,0), (1,1) and (1,2); its −y
            // line is off the board at once.
            for (int i = 1; i < 4; ++i)
            {
                bool keepGoing = addPositionIfPossible_monkey(boardLogic, ref ret, position.x, position.y + i);
                if (!keepGoing) break;
            }
            for (int i = 1; i < 4; ++i)
            {
                bool keepGoing = addPositionIfPossible_monkey(boardLogic, ref ret, position.x, position.y - i);
                if (!keepGoing) break;
            }
        }

        return ret;
    }

    public bool isActive()
    {
        return position.isActive();
    }
    public void setInactive()
    {
        position.setInactive();
    }

    public override string ToString()
    {
        return string.Format("{0} {1}", markerType, position);
    }

    /// <summary>
    /// Reads only the low four bits, ignoring the owner and Chicken bits. pos is filled in place,
    /// so it must be an existing instance. Example: 0x1D has nibble 13, giving (−1,−1) and
    /// Elephant; 0x27 gives 7, so pos becomes (1,2) and markerType stays Size.
    /// </summary>
    public static void parseEncodingData(uint data, MarkerPosition pos, out Marker.Type markerType)
    {
        markerType = Marker.Type.Size;

        int converter = (int)(0x0F & data);
        if (converter > MarkerPosition.maxPositionIndex)
        {
            pos.x = -1;
            pos.y = -1;
            markerType = getMarkerTypeFromPositionIndex(converter);
        }
        else
        {

            MarkerPosition p = new MarkerPosition(converter);

            pos.x = p.x;
            pos.y = p.y;
        }
    }

    public static bool operator ==(MarkerLogic obj1, MarkerLogic obj2)
    {
        //オブジェクト参照が同じなら等しい
        if (System.Object.ReferenceEquals(obj1, obj2))
        {
            return true;
        }

        // The casts to object keep these null checks from calling this overloaded operator again,
        // which would recurse.
        if ((object)obj1 == null || (object)obj2 == null)
        {
            return false;
        }

        //Equalsを使用して比較
        return obj1.Equals(obj2);
    }

    public static bool operator !=(MarkerLogic obj1, MarkerLogic obj2)
    {
        return !(obj1 == obj2);
    }

    ///<summary>自コマの場合、上下反転しない</summary>
    public uint getEncodingData(bool _isTargetPlayer1)
    {
        uint ret = 0;

        // 盤上のコマの場合
        if (isActive())
        {
            // When the target is player 1, the index is flipped as 11 − i, mapping (x, y) to (2 −
            // x, 3 − y); for example, (0,0) at index 0 becomes 11.
            ret = (uint)getPositionIndex(this);
            if (_isTargetPlayer1)
            { //QRの向きを水平移動
                ret = MarkerPosition.maxPositionIndex - ret;
            }
        }
        else
        {
            // Off-board pieces use the type codes 12–15.
            ret = (uint)getPositionIndex(this);
        }

        // Bit 4 marks a piece owned by the target player. Example: a player-1 Chick on (1,2) for
        // target player 1 gives 11 − 7 = 4, plus 16, for 20.
        ret |= (uint)((isPlayer1 == _isTargetPlayer1 ? 1 : 0) << 4);
        ret |= (uint)((markerType == Marker.Type.Chicken ? 1 : 0) << 5);

        return ret;
    }

    public static int getPositionIndex(MarkerLogic markerLogic)
    {
        // getMarkerTypeFromPositionIndex inverts this table; codes outside it give Size, and types
        // outside it give −1 here.
        if (markerLogic.isActive()) return markerLogic.position.getIndex();

        switch (markerLogic.markerType)
        {
            // QRのデータ化の時に、獅子は1つなので取らないことになっているので、数値はない（UIDのほうで対応する必要あり）
            case Marker.Type.Chick:
                return 12;
            case Marker.Type.Elephant:
                return 13;
            case Marker.Type.Giraffe:
                return 14;
            case Marker.Type.Monkey:
                return 15;
            default:
                return -1;
        }
    }

    public static Marker.Type getMarkerTypeFromPositionIndex(int positionIndex)
    {

        switch (positionIndex)
        {
            case 12:
                return Marker.Type.Chick;
            case 13:
                return Marker.Type.Elephant;
            case 14:
                return Marker.Type.Giraffe;
            case 15:
                return Marker.Type.Monkey;
            default:
                return Marker.Type.Size;
        }
    }
}
