/*
 * Holds a square on the 3×4 board and converts it to and from a row-major index 0–11, with (−1,
 * −1) meaning off the board. Equality and hashing use the coordinates, so positions work as
 * HashSet members.
 */
using UnityEngine;
using System;

public class MarkerPosition
{
    public const int maxX = 3;
    public const int maxY = 4;
    public const int maxPositionIndex = maxX * maxY - 1;

    public int x, y;

    public MarkerPosition()
    {
        x = 0; y = 0;
    }
    public MarkerPosition(int _x, int _y)
    {
        x = _x; y = _y;
    }
    public MarkerPosition(int positionIndex)
    {
        setFromPositionIndex(positionIndex);
    }

    /// <summary>
    /// 自分とobjが等しくなるかどうかを返します．
    /// </summary>
    public override bool Equals(object obj)
    {
        // 無条件に異なる時
        if (obj == null) return false;

        var target = (MarkerPosition)obj;
        return this.x == target.x && this.y == target.y;
    }

    public int getIndex()
    {
        // For example, (2,1) gives 1·3 + 2 = 5, while inactive (−1,−1) gives −4.
        return y * maxX + x;
    }

    public void setFromPositionIndex(int positionIndex)
    {
        if (positionIndex > maxPositionIndex)
        {
            // Any index above 11 leaves the position off the board.
            setInactive(); // 盤外と合意した時点で、必殺技使用とみなしている
        }
        else
        {
            // Inverse of getIndex: index 5 gives x = 2, y = 1.
            x = positionIndex % maxX;
            y = positionIndex / maxX;
        }
    }

    /// <summary>
    /// GHashCodeを使う時はEqualsを上書きしなければならない。これは同じ位置インデックス＝同一オブジェクトとみなせるから
    /// </summary>
    /// <returns>The hash code.</returns>
    public override int GetHashCode()
    {
        return getIndex();
    }

    public override string ToString()
    {
        return "(" + x + "," + y + ")";
    }

    public MarkerPosition Clone()
    { //MarkerPosition.Clone()
        return new MarkerPosition(this.x, this.y);
    }

    public bool isActive()
    {
        // Only non-negative coordinates count as on the board; setInactive sets both to −1.
        return (x >= 0 && y >= 0);
    }
    public void setInactive()
    {
        x = -1;
        y = -1;
    }

    public static bool operator ==(MarkerPosition obj1, MarkerPosition obj2)
    {
        //オブジェクト参照が同じなら等しい
        if (System.Object.ReferenceEquals(obj1, obj2))
        {
            return true;
        }

        if ((object)obj1 == null || (object)obj2 == null)
        {
            return false;
        }

        //Equalsを使用して比較
        return obj1.Equals(obj2);
    }

    public static bool operator !=(MarkerPosition obj1, MarkerPosition obj2)
    {
        return !(obj1 == obj2);
    }
}
