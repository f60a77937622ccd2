/*
 * A plain holder for the player's current and maximum total pressure.
 */
using UnityEngine;

public class PressureData
{
    public int maxValue; // 总压力最大值
    public int curValue; // 总压力当前值
}
