/*
 * An editor-created asset that holds the map size, the pressure limits, the ring cost, the
 * per-pressure bubble weights and the overflow clamp switch; GameMain and MapData read it on each
 * restart.
 */
using UnityEngine;

// 地图参数配置
// 可通过 Create 菜单创建资源
[CreateAssetMenu(fileName = "MapParamsData", menuName = "Create My Assets/MapParamsData")]
public class MapParamsData : ScriptableObject
{
    [SerializeField][Range(1, 20)] public int mapWidth = 10; // 地图宽度
    [SerializeField][Range(1, 20)] public int mapHeight = 8; // 地图高度
    [SerializeField][Min(1)] public int maxPressure = 10; // 最大压力
    [SerializeField][Min(0)] public int initPressure = 2; // 初始压力
    [SerializeField][Min(0)] public int holdDownCost = 2; // 压下环体消耗
    [SerializeField][Range(0, 1)] public float[] digitRates = new float[7] 
    { 0, 0.14f, 0.16f, 0.18f, 0.18f, 0.16f, 0.14f }; // 压力气泡数量权值数组（1-6）
    [SerializeField] public bool exceedFull;  // 压力超出最大值时是否截断
}
