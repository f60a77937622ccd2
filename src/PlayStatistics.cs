using UnityEngine;

// 游戏统计
public class PlayStatistics 
{
    public int mapWidth = 10; // 地图宽度
    public int mapHeight = 8; // 地图高度
    public int maxPressure = 10; // 最大压力
    public int initPressure = 2; // 初始压力
    public int holdDownCost = 2; // 压下环体消耗

    /// <summary>
    /// Time values come from Time.time, seconds since the game started running.
    /// </summary>
    public float startTime; // 开始游戏时间
    public float endTime; // 结束游戏时间
    public float playTime; // 从开始游戏到结束游戏消耗的时间
    public int maxPlayerPressure; // 游戏中玩家累计的最高压力值
    public int maxBubblePressure; // 游戏中压下的气泡累计的最高压力值
    public int maxChainCount; // 游戏中连锁的最高次数（一轮可算作一次）
    public int doHoldDownCount; // 游戏中压下环的次数
    public int doPinchCount; // 游戏中进行捏破的次数
    public int increasePressureCount; // 游戏中增加压力的次数
    public int reducePressureCount; // 游戏中减少压力的次数
    public string playerName = ""; // 玩家名字
}
