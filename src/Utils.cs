/*
 * Yields the neighbour cells of a grid position without any bounds check; callers drop off-map
 * cells through the failed map lookup. The four-way order runs counter-clockwise from the right,
 * and the eight-way order follows the same rotation with the diagonals in between; the cell itself
 * is never yielded.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public static class Utils
{
    // 遍历 pos 周边的 4 个格子
    public static IEnumerable<Vector2Int> EachDir4(Vector2Int pos) 
    {
        // 直上下左右
        yield return pos + Vector2Int.right;
        yield return pos + Vector2Int.up;
        yield return pos + Vector2Int.left;
        yield return pos + Vector2Int.down;
    }

    // 遍历 pos 周边的 8 个格子
    public static IEnumerable<Vector2Int> EachDir8(Vector2Int pos) 
    {
        // 直上下左右
        yield return pos + Vector2Int.right;
        // 斜上下左右
        yield return pos + Vector2Int.right + Vector2Int.up;
        yield return pos + Vector2Int.up;
        yield return pos + Vector2Int.up + Vector2Int.left;
        yield return pos + Vector2Int.left;
        yield return pos + Vector2Int.left + Vector2Int.down;
        yield return pos + Vector2Int.down;
        yield return pos + Vector2Int.down + Vector2Int.right;
    }
}
