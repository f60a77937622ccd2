using UnityEngine;

// 存放一些游戏逻辑中用到的常量
public static class GameLogic
{
    /// <summary>
    /// Reaching this value makes a bubble burst in place; exceeding it makes it chain burst.
    /// </summary>
    public static readonly int MaxBubbleValue = 6; // 气泡可达到的最大压力(6 以下)
}
