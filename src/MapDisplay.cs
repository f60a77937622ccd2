/*
 * Lays out a grid of pooled bubble displays for a map and keeps it matched to map data.
 * RefreshDisplay resizes the grid, returning bubbles for dropped cells and taking new ones for
 * added cells. It then recenters and scales the map to fit maxRange and pushes each cell's data to
 * its bubble. bubbleDict must hold a bubble for every cell inside curMapSize. Click delegates are
 * copied onto a bubble when it is added, so later changes to them do not reach existing bubbles.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MapDisplay : MonoBehaviour
{
    #region Configs
    [SerializeField]
    protected Rect maxRange = new Rect(0, 0, 1, 1);
    #endregion


    #region ParentTf
    [SerializeField]
    protected BubbleDisplay bubblePrefab;

    protected PrefabPool<BubbleDisplay> bubblePool;

    protected Transform bubblesTf;

    protected void InitPrefabPool()
    {
        this.bubblePool = new PrefabPool<BubbleDisplay>(this.bubblePrefab, this.transform);
    }

    protected void CreateBubblesTf()
    {
        if (this.bubblesTf == null)
        {
            this.bubblesTf = new GameObject("Bubbles").transform;
            this.bubblesTf.SetParent(this.transform, false);
        }
    }
    #endregion


    #region Data
    protected Vector2Int curMapSize = Vector2Int.zero;

    protected Dictionary<Vector2Int, BubbleDisplay> bubbleDict = new();
    #endregion


    #region Events
    public GameMain.ClickBubbleDelegate leftClickEvent;

    public GameMain.ClickBubbleDelegate rightClickEvent;

    public GameMain.ClickBubbleDelegate leftDoubleClickEvent;
    #endregion



    #region Unity lifecycle
    protected void Awake()
    {
        this.CreateBubblesTf();

        this.InitPrefabPool();
    }
    #endregion



    #region Display & Refresh
    public void RefreshDisplay(MapData data)
    {
        // RefreshBubbles indexes bubbleDict for every cell of the new size, so the resize must
        // come first.
        this.RefreshMapSize(data.MapSize);
        this.RefreshBubbles(data);
    }

    /// <summary>
    /// Yields row by row with x varying fastest; size (2,1) gives (0,0) then (1,0).
    /// </summary>
    protected IEnumerable<Vector2Int> EachGridPos(Vector2Int size)
    {
        Vector2Int pos = Vector2Int.zero;
        for (int y = 0; y < size.y; y++)
        {
            pos.y = y;
            for (int x = 0; x < size.x; x++)
            {
                pos.x = x;
                yield return pos;
            }
        }
    }


    protected void RefreshMapSize(Vector2Int mapSize)
    {
        // The old size is kept for the add pass; growing 2x2 to 3x2 removes nothing and adds (2,0)
        // and (2,1).
        var curMapSize = this.curMapSize;

        foreach (var gridPos in this.EachGridPos(curMapSize))
        {
            if (gridPos.x >= mapSize.x || gridPos.y >= mapSize.y)
            {
                this.RemoveBubble(gridPos);
            }
        }

        foreach (var gridPos in this.EachGridPos(mapSize))
        {
            if (gridPos.x >= curMapSize.x || gridPos.y >= curMapSize.y)
            {
                this.AddBubble(gridPos);
            }
        }


        this.curMapSize = mapSize;


        this.CenterBubblesTf();


        this.ZoomAndCenterMap();
    }


    protected void CenterBubblesTf()
    {
        // For a 3x2 grid this gives (-1, -0.5), flipped to (-1, 0.5) because rows sit at negative
        // y, which puts the grid's middle on the map origin.
        var localPos = (Vector2)(this.curMapSize - Vector2Int.one) / -2;
        localPos.y *= -1;
        this.bubblesTf.localPosition = localPos;
    }


    protected void AddBubble(Vector2Int pos)
    {
        var item = this.bubblePool.Take();

        item.transform.SetParent(this.bubblesTf, false);

        item.transform.localPosition = new Vector3(pos.x, -pos.y, 0);

        item.gameObject.SetActive(true);

        // Dictionary.Add throws on an occupied cell; the resize only adds cells outside the old
        // size.
        this.bubbleDict.Add(pos, item);

        this.BindClickBubbleEvents(pos, item);
    }


    protected void RemoveBubble(Vector2Int pos)
    {
        if (this.bubbleDict.ContainsKey(pos))
        {
            var item = this.bubbleDict[pos];

            this.bubbleDict.Remove(pos);

            this.bubblePool.Release(item);

            this.UnbindClickBubbleEvents(item);
        }
    }


    protected void RefreshBubbles(MapData mapData)
    {
        foreach (var pos in this.EachGridPos(this.curMapSize))
        {
            var ok = mapData.GetBubbleData(pos, out var bubbleData);
            // Cells for which GetBubbleData reports false are refreshed with null.
            this.bubbleDict[pos].RefreshDisplay(ok ? bubbleData : null);
        }
    }



    /// <summary>
    /// The result is a world position, so it includes the map's scale and offset; the method
    /// returns false with zero when no bubble is at gridPos.
    /// </summary>
    public bool GetBubbleCenterPos(Vector2Int gridPos, out Vector2 pos)
    {
        if (this.bubbleDict.TryGetValue(gridPos, out var item))
        {
            pos = item.transform.position;
            return true;
        }

        pos = Vector2.zero;
        return false;
    }
    #endregion


    #region ClickBubbleEvents

    protected void BindClickBubbleEvents(Vector2Int pos, BubbleDisplay bubble)
    {
        bubble.bubblePos = pos;
        bubble.leftClickEvent = this.leftClickEvent;
        bubble.rightClickEvent = this.rightClickEvent;
        bubble.leftDoubleClickEvent = this.leftDoubleClickEvent;
    }


    protected void UnbindClickBubbleEvents(BubbleDisplay bubble)
    {
        bubble.bubblePos = Vector2Int.zero;
        bubble.leftClickEvent = null;
        bubble.rightClickEvent = null;
        bubble.leftDoubleClickEvent = null;
    }


    #endregion



    /// <summary>
    /// Uses the tighter axis so the whole grid fits; a 2x1 range with a 4x4 map gives min(0.5,
    /// 0.25) = 0.25.
    /// </summary>
    protected void ZoomAndCenterMap()
    {
        var scaleX = this.maxRange.width / this.curMapSize.x;
        var scaleY = this.maxRange.height / this.curMapSize.y;
        var scaleUni = Mathf.Min(scaleX, scaleY);
        this.transform.localScale = new Vector3(scaleUni, scaleUni, 1);
        this.transform.localPosition = this.maxRange.position;
    }
}
