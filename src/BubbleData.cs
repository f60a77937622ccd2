using UnityEngine;

public class BubbleData 
{
    public Vector2Int pos = Vector2Int.zero; // 在地图中的位置
    public int pressureValue; // 自身的压力值
    public bool burstDone; // 气泡是否已爆破
    public bool holdDown; // 气泡是否已压下(即变成环体)
    public int around8Total; // 周边 8 个气泡的总压力（不包括已爆破和已压下的气泡）
    public int markValue; // 手工标记的辅助数值(我的猜测值)
    /// <summary>
    /// Set when a neighbour burst adds pressure after marking; cleared when the mark changes.
    /// </summary>
    public bool changedAfterMark; // 标记后发生改变
}
