/*
 * Holds the bubble grid as a dictionary keyed by cell and fills it with random pressures taken
 * from the map parameters. GenerateMap first reserves floor(cells × weight) bubbles of each
 * pressure 1..MaxBubbleValue at randomly drawn cells. It then gives every remaining cell a uniform
 * random pressure, so each cell ends up with exactly one bubble. EachBubbleData walks the grid row
 * by row and indexes the dictionary directly, which relies on that full coverage; GetBubbleData is
 * the lookup that tolerates cells off the map.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class MapData
{
    // 当前地图大小
    public Vector2Int MapSize { get { return mapSize; } }
    // 地图大小
    protected Vector2Int mapSize = Vector2Int.zero;
    // 气泡字典
    protected Dictionary<Vector2Int, BubbleData> bubbleDict = new Dictionary<Vector2Int, BubbleData>();

    // 生成地图
    public void GenerateMap(MapParamsData mapParams) 
    { 
        // 限制地图大小
        int mapWidth = Mathf.Clamp(mapParams.mapWidth, 1, 20);
        int mapHeight = Mathf.Clamp(mapParams.mapHeight, 1, 20);
        int bubbleCount = mapWidth * mapHeight;

        // 获取权重数组（位置为压力值，因此比压力最大值多 1）
        float[] weights = new float[GameLogic.MaxBubbleValue + 1];
        // Index 0 of digitRates is never read, but entries 1..MaxBubbleValue are, so the array
        // needs at least MaxBubbleValue + 1 items.
        float weightSum = 0;
        for(int i = 1; i <= GameLogic.MaxBubbleValue; ++i)
        {
            weights[i] = mapParams.digitRates[i]; 
            weightSum += weights[i];
        }
        // 若总和大于 1，则调整（配的时候没配满，随机的）
        if(weightSum > 1)
        {
            // Weights are normalized only when they sum above 1, which keeps the reserved counts
            // at or below the cell count. With the default rates on 10×8 cells the sum is 0.96,
            // giving counts 11, 12, 14, 14, 12 and 11 and leaving 6 cells for the random fill.
            for(int i = 1; i <= GameLogic.MaxBubbleValue; ++i)
            {
                weights[i] /= weightSum;
            }
        }
        
        // 计算每种压力数量的平均数
        int[] digitAverageCount = new int[GameLogic.MaxBubbleValue + 1];
        for(int i = 1; i <= GameLogic.MaxBubbleValue; ++i)
        {
            digitAverageCount[i] = Mathf.FloorToInt(bubbleCount * weights[i]); // 保证有这么多数量
        }

        // 储存地图大小
        mapSize = new Vector2Int(mapWidth, mapHeight);

        // 重置当前地图气泡字典
        bubbleDict.Clear();
        
        // 地图位置的表（初始化项为地图的全部位置）
        var mapPosList = new List<Vector2Int>(); 
        for(int y = 0; y < mapSize.y; ++y)
        {
            for(int x = 0; x < mapSize.x; ++x)
            {
                mapPosList.Add(new Vector2Int(x, y));
            }
        }

        // 随机生成各压力气泡
        for(int pressure = GameLogic.MaxBubbleValue; pressure >= 1; --pressure)
        {
            // 按照数量要求进行生成
            for(int i = 0; i < digitAverageCount[pressure]; ++i)
            {
                // 从地图中随机抽一个项
                int mapPosListIndex = Random.Range(0, mapPosList.Count);
                var pos = mapPosList[mapPosListIndex];
                // Removing the drawn cell keeps positions unique, so Dictionary.Add never meets a
                // duplicate key.
                mapPosList.RemoveAt(mapPosListIndex); // 移除已抽取的项

                // 初始化一个气泡数据（不使用气泡池，因为可能会比较多）
                var bubbleData = new BubbleData() 
                {
                    pos = pos,
                    pressureValue = pressure,
                };

                // 添加到气泡字典
                bubbleDict.Add(bubbleData.pos, bubbleData);
            }
        }

        // 在剩余位置随机生成剩余数量的气泡
        foreach(var pos in mapPosList) 
        {
            // Random.Range with int bounds excludes the upper bound, giving 0..5 and so pressures
            // 1..6 by default.
            int bubbleValue = 1 + Random.Range(0, GameLogic.MaxBubbleValue); // 1 到 GameLogic.MaxBubbleValue 

            // 初始化一个气泡数据（不使用气泡池，因为可能会比较多）
            var bubbleData = new BubbleData() 
            {
                pos = pos,
                pressureValue = bubbleValue,
            };

            // 添加到气泡字典
            bubbleDict.Add(bubbleData.pos, bubbleData);
        }
    }

    // 遍历地图位置
    public IEnumerable<Vector2Int> EachMapPos() 
    {
        // One struct is reused, but Vector2Int is a value type, so each yielded position is a
        // copy.
        var pos = Vector2Int.zero;
        for(int y = 0; y < mapSize.y; ++y)
        {
            pos.y = y;
            for(int x = 0; x < mapSize.x; ++x)
            {
                pos.x = x;
                yield return pos;
            }
        }
    }

    // 遍历气泡数据
    public IEnumerable<BubbleData> EachBubbleData() 
    {
        foreach(var posItem in EachMapPos()) 
        {
            yield return bubbleDict[posItem];
        }
    }

    // 通过位置获取一个气泡数据
    public bool GetBubbleData(Vector2Int pos, out BubbleData data) 
    {
        // Returns false for cells outside the map, which callers use to skip missing neighbours at
        // the edges.
        return bubbleDict.TryGetValue(pos, out data);
    }
}
