/*
 * Runs one game of bubble bursting from setup to win or loss. Start calls RestartGame, which
 * builds a random MapData, resets pressure and statistics, and only then enters the Playing state;
 * clicks reported by MapDisplay then pinch, mark or ring bubbles. A pinch raises pressure, bursts
 * the bubble and spreads its pressure to its four neighbours. A coroutine then bursts every bubble
 * above MaxBubbleValue at fixed intervals, lowering pressure per burst, and checks for a win or
 * loss only after that. Data changes just set a dirty flag, and the map and pressure bar are
 * redrawn once in the next Update.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class GameMain : MonoBehaviour
{
    // 点击气泡的事件类型
    public delegate void ClickBubbleDelegate(Vector2Int pos);

    [SerializeField] protected MapDisplay mapDisplay; // 对地图的显示
    [SerializeField] protected PressureDisplay pressureDisplay; // 对总负压的显示
    protected MapData mapData; // 气泡对象的数据
    protected PressureData pressureData; // 玩家的总负压数据

    // 可让游戏数据便于自适应修改
    [SerializeField] protected MapParamsData mapParams; // 地图数据参数

    // 当前游戏状态
    protected enum GameStateType 
    { None = 0, // 未知
      Playing = 1, // 正在游戏
      GameOver = 2, // 游戏失败
      Won = 3, // 游戏胜利 
    }
    /// <summary>
    /// Stays None until Start runs the first RestartGame; bubble clicks are accepted only while
    /// Playing.
    /// </summary>
    protected GameStateType curGameState = GameStateType.None; // 当前游戏状态

    // 是否已请求刷新显示
    protected bool displayDirty = false;
    // 当前是否正在处理连锁爆破过程 
    protected bool chainBurstDoing = false;
    /// <summary>
    /// Seconds waited before each chain round, including the first round after the pinch.
    /// </summary>
    [SerializeField][Range(0, 5)] protected float stepByStepInterval = 0.5f; // 连锁爆破时每爆破一次的间隔时间
    
    // 在需要冒字时的类型
    protected enum PopupType
    {
        Pinch, // 戳气泡
        Good,  // 有利，显示为白字
        Bad    // 不利，显示为红字
    }

    // 公用的字体预制件1
    [SerializeField] protected PopupText popupTextPrefab1; 
    // 公用的字体预制件2(用两个主要是为了两种不同的冒字表现)
    [SerializeField] protected PopupText popupTextPrefab2;
    // popupTextPrefab1 对应的显示项池
    protected PrefabPool<PopupText> popupTextPool1;
    // popupTextPrefab2 对应的显示项池
    protected PrefabPool<PopupText> popupTextPool2;
    // 冒字显示位置的父 Tf
    protected Transform popupTextsTf;
    // 冒字显示位置
    [SerializeField] protected Transform popupPosTfGood;
    [SerializeField] protected Transform popupPosTfBad;
    // 冒字颜色
    [SerializeField] protected Color popupColorPinch;
    [SerializeField] protected Color popupColorGood;
    [SerializeField] protected Color popupColorBad;

    // 按钮
    [SerializeField] protected Clickable buttonRestart; // 重新开始按钮
    [SerializeField] protected Clickable buttonMark; // 标记按钮
    [SerializeField] protected SpriteRenderer buttonMarkSpriteRenderer; // 标记按钮的显示
    /// <summary>
    /// Indexed by markMode, so it needs at least two sprites: 0 for off, 1 for on.
    /// </summary>
    [SerializeField] protected List<Sprite> btnMarkSprites = new List<Sprite>(); // 按钮 mark 的两种样式(0为关闭，1为开启)
    protected bool markMode = false; // 是否为标记模式(标记模式下会进行标记)

    #region 游戏状态处理(开始、失败、胜利)

    // 重新进行游戏
    protected void RestartGame() 
    {
        // 生成一个随机的地图
        mapData = new MapData();
        // A new MapData replaces the old one, so no bubble state carries over from the previous
        // game.
        mapData.GenerateMap(mapParams);

        // 刷新周边 8 格数值
        RefreshBubblesAroundTotal();

        // 将压力条压力值设为相应数值
        InitPressureValue(mapParams.maxPressure, mapParams.initPressure);

        SetMarkMode(false); // 取消标记模式

        RequestRefreshDisplay(); // 请求刷新显示

        RestartPlayStatistics(); // 重新统计数据

        // The state switches to Playing last, after the map, the pressure and the redraw request
        // are ready.
        OnGameStart(); // 通知游戏开始
    }

    #endregion

    #region 显示刷新

    // 刷新显示
    protected void RefreshDisplay() 
    {
        RefreshBubblesAroundTotal(); // 刷新周边 8 格数值（在显示时刷新，便于自行修改时马上反馈）
        // The map and the pressure bar are redrawn together from current data, and the pressure
        // display is told whether the game is won.
        mapDisplay.RefreshDisplay(mapData);
        pressureDisplay.RefreshDisplay(pressureData, 
                                       curGameState == GameStateType.Won);
    }

    // 请求刷新显示
    public void RequestRefreshDisplay() 
    {
        // Several changes in one frame thus cost only one redraw, done in Update.
        displayDirty = true; // 标记为脏状态
    }

    // 在 Update 中刷新显示（这样可以让一帧内的所有数据都可设置完成）
    protected void UpdateRefreshDisplay() 
    {
        // 若处于脏状态，则刷新一次
        if(displayDirty) 
        { 
            RefreshDisplay();
            displayDirty = false;
        }
    }

    #endregion
    
    #region 鼠标事件操作

    // 绑定鼠标事件
    protected void BindBubbleMouseEvents() 
    {
        // 让 MapDisplay 将气泡的鼠标事件上报
        mapDisplay.leftClickEvent = OnLeftClickBubble;
        // MapDisplay holds single delegates, so these assignments replace any earlier handler
        // instead of adding to it.
        mapDisplay.rightClickEvent = OnRightClickBubble;
        mapDisplay.leftDoubleClickEvent = OnLeftDoubleClickBubble;
    }

    protected bool CanClickBubbles() 
    {
        // Input is frozen during a chain and after a win or loss.
        return !chainBurstDoing && curGameState == GameStateType.Playing;
    }

    // 当点击某气泡时
    protected void OnLeftClickBubble(Vector2Int pos) 
    {
        if(!CanClickBubbles()) { return; }

        if(markMode) // 标记模式下点击的是标记
        {
            MarkByPos(pos);
        }
        else
        {
            // Outside mark mode a left click pinches; PinchByPos itself refuses burst bubbles and
            // rings.
            PinchByPos(pos);
        }
    }

    // 当右击某气泡时
    protected void OnRightClickBubble(Vector2Int pos) 
    {
        if(!CanClickBubbles()) { return; }

        // A right click always marks, whether or not mark mode is on.
        MarkByPos(pos);
    }

    protected void OnLeftDoubleClickBubble(Vector2Int pos) 
    {
        if(!CanClickBubbles()) { return; }

        // Clickable raises a single click before the double click, so the first click has already
        // tried to pinch or mark; on a burst bubble both refuse, which leaves the ring as the only
        // effect.
        HoldDownByPos(pos);
    }

    #endregion

    #region 场上泡泡逻辑操作

    // 气泡是否可以被操作
    protected bool IsNotBurstBubble(BubbleData data) 
    {
        // 若已爆破，则不能捏
        if(data.burstDone) { return false; }
        // 若为环体，则不能捏
        if(data.holdDown) { return false; }
        // 否则说明可以捏
        return true;
    }

    // 气泡是否可以被捏
    protected bool IsCanPinchBubble(BubbleData data) 
    {
        // 当为未爆破时可以捏
        return IsNotBurstBubble(data);
    }

    // 气泡是否可以就地爆破
    protected bool IsCanBurstBubble(BubbleData data) 
    {
        // 当未爆破，且压力值为 GameLogic.MaxBubbleValue 时就地爆破
        return IsNotBurstBubble(data) && data.pressureValue >= GameLogic.MaxBubbleValue;
    }

    // 气泡是否可以连锁爆破
    protected bool IsCanChainBurstBubble(BubbleData data) 
    {
        // 当未爆破，且压力值大于于 GameLogic.MaxBubbleValue 时连锁爆破
        return IsNotBurstBubble(data) && data.pressureValue > GameLogic.MaxBubbleValue;
    }

    // 气泡是否可以被标记
    protected bool IsCanMarkBubble(BubbleData data) 
    {
        // 未爆破时才可以打标记
        return IsNotBurstBubble(data);
    }

    // 气泡是否可以设为环
    protected bool IsCanHoldDownBubble(BubbleData data) 
    {
        // 当已爆破，且目前未处于压下环的状态
        return data.burstDone && !data.holdDown;
    }

    // 通过位置对气泡执行捏破吧
    protected bool PinchByPos(Vector2Int pos) 
    {
        if(mapData.GetBubbleData(pos, out var data) && 
           IsCanPinchBubble(data)) // 当可以捏的气泡时
        {
            // The value before bursting is kept for the popup. The pressure cost is the gap to
            // MaxBubbleValue: pinching a 2 adds 4, and pinching a 6 or higher adds 0.
            int pinchValue = data.pressureValue;

            // 增加该气泡距满值所差的压力
            IncreasePressure(Mathf.Max(0, GameLogic.MaxBubbleValue - pinchValue));

            // 对当前项捏爆做提示
            DoPopupTextByPinch(pos, pinchValue);

            // 处理是否有连锁
            if(ProcessBurst(pos, true)) // 当能爆破时
            {
                // With force set and an existing bubble, ProcessBurst returns true, so every
                // accepted pinch starts a chain coroutine.
                StartProcessChainBurst();
                RequestRefreshDisplay(); // 请求刷新显示
                return true;
            }
        }

        return false;
    }

    // 通过位置处理是否应该爆破（实现了就地和连锁爆破的判定）
    // force 为 true 时强制爆破（忽略是否满足爆破条件）
    protected bool ProcessBurst(Vector2Int pos, bool force = false) 
    {
        if(!mapData.GetBubbleData(pos, out var data)) // 当有数据才继续
        { return false; }

        // Without force, a bubble bursts only if it is unburst, not a ring, and at least
        // MaxBubbleValue.
        if(!force && !IsCanBurstBubble(data)) // 当没强制要求，且不是可以爆破的气泡时
        { return false; }

        // 首先要计算一下要给周边环境施加的压力值（添加到周边）
        int nonBurstCount = 0; // 非爆破的气泡数量
        // The divisor counts every existing neighbour that is not a ring, including neighbours
        // that are already burst.
        foreach(var p in Utils.EachDir4(pos)) 
        {
            // 获取它临近一周的 4 个气泡，若周边为空，则不会返回数据
            if(mapData.GetBubbleData(p, out var b))
            {
                if(!b.holdDown) // 不是环体
                {
                    ++nonBurstCount;  // 非爆破的气泡数量加 1 
                }
            }
        }  

        data.burstDone = true; // 爆破成功

        // 播放爆破音效
        PlayAudioBubbleBurst();

        // Integer division drops the remainder. Pressure 7 over 3 counted neighbours gives 2 each;
        // pressure 2 over 4 gives 0, so nothing is added; an isolated bubble spreads nothing.
        int averageAddedValue =  nonBurstCount > 0 ? data.pressureValue / nonBurstCount : 0; // 给周边施加的平均压力值
        if(averageAddedValue > 0) // 当平均压力值大于 0 时继续
        {
            // 将平级压力加到非爆破的周边环境中
            foreach(var p in Utils.EachDir4(pos)) 
            {
                // 获取它临近一周的 4 个气泡，若周边为空，则不会返回数据
                if(mapData.GetBubbleData(p, out var b) && !b.burstDone && !b.holdDown)
                {
                    // 添加压力
                    b.pressureValue += averageAddedValue;

                    // 如果标记后数据发生了改变，记录下来
                    if(b.markValue > 0) 
                    {
                        // A marked neighbour gets the flag that makes BubbleDisplay show a
                        // question mark; MarkByPos clears it again.
                        b.changedAfterMark = true;
                    }
                }
            } 
        }

        return true;
    }

    // 开始处理连锁爆破
    protected void StartProcessChainBurst() 
    {
        // 使用逐步的方式显示爆破过程
        ProcessBurstStepByStep();
    }

    // 再次爆破
    protected int ProcessBurstAgain() 
    {
        // 当前轮应该被爆破的气泡
        var pressureDict = new Dictionary<Vector2Int, int>();

        // Candidates are listed before any burst in this round, so bubbles pushed over the limit
        // by this round's bursts wait for the next round.
        foreach(var b in mapData.EachBubbleData()) 
        {
            // Chain bursting needs strictly more than MaxBubbleValue (7 or more by default),
            // whereas a pinched bubble bursts whatever its value.
            if(IsCanChainBurstBubble(b))
            {
                pressureDict.Add(b.pos, b.pressureValue);
            }
        }

        // 本次爆破的是否有需要处理的项
        int processCount = 0;

        // 处理爆破
        foreach(var p in pressureDict.Keys) 
        {
            // The listed value drives the popup and the score; pressure added by earlier bursts in
            // the same round is not counted.
            int pinchValue = pressureDict[p];
            if(ProcessBurst(p))
            {
                // 连锁爆破也捏破一下
                DoPopupTextByPinch(p, pinchValue);

                // 计数加 1（若是超出一定值则加 1 相应倍率）
                if(pinchValue >= 8)
                {
                    // Large bubbles count pinchValue / 4: 8 or 11 give 2 and 12 gives 3, while a 7
                    // gives 1 through the branch below.
                    processCount += pinchValue / 4;
                }
                else
                {
                    ++processCount;
                }
            }
        }

        if(processCount > 0) 
        {
            // Pressure falls by the round's total count; bursting a 7 and a 12 in one round
            // removes 4.
            ReducePressure(processCount);
        }

        RequestRefreshDisplay();

        // Zero means nothing burst, which ends the coroutine's loop.
        return processCount;
    }
    // 分步骤处理连锁爆破
    protected void ProcessBurstStepByStep() 
    {
        StartCoroutine(BurstStepByStepCoroutine());
    }

    // 逐帧爆破的协程
    protected IEnumerator BurstStepByStepCoroutine() 
    {
        // The flag blocks bubble clicks and the restart button until the coroutine ends.
        chainBurstDoing = true; // 开始连锁表示

        int chainCount = 0; // 记录连锁数

        // 最大连锁次数，防止万一有意外情况简单循环处理，导致不会停止
        int maxChainCount = mapData.MapSize.x * mapData.MapSize.y + 10;
        // Each productive round bursts at least one bubble, and burst bubbles never return, so
        // width × height rounds are enough; the extra 10 is slack.
        for(int i = 0; i < maxChainCount; ++i) 
        {
            // The wait comes before each round, so the pinched bubble's burst is redrawn before
            // any chain burst follows.
            yield return new WaitForSeconds(stepByStepInterval);

            if(ProcessBurstAgain() <= 0)
            {
                break;
            }

            ++chainCount;
        }

        chainBurstDoing = false; // 结束连锁标识

        // Win and loss are checked only here, once the chain has finished.
        OnTurnEnd(); // 通知一个回合结束
    }

    // 通过位置给气泡设置标记
    protected bool MarkByPos(Vector2Int pos) 
    {
        if(mapData.GetBubbleData(pos, out var data) &&
           IsCanMarkBubble(data)) // 当可以设置标记时
        {
            // Marks cycle through 0..MaxBubbleValue; from 6 the next click gives (6 + 1) % 7 = 0,
            // which removes the mark.
            data.markValue = (data.markValue + 1) % (GameLogic.MaxBubbleValue + 1);
            data.changedAfterMark = false; // 标记之后数值未改变
            RequestRefreshDisplay(); // 请求刷新显示
            return true;
        }

        return false;
    }

    // 获取环体压力消耗
    protected int GetHoldDownCost()
    {
        // A negative configured cost is treated as free.
        return Mathf.Max(0, mapParams.holdDownCost);
    }

    // 通过位置压下气泡
    protected bool HoldDownByPos(Vector2Int pos)
    {
        int cost = GetHoldDownCost();
        // The cost is tested before the bubble is looked up, and the ring is refused when its cost
        // would bring pressure to or above the maximum.
        if(!CheckCostPressure(cost)) // 当压下环体需要超过最大压力时
        {
            return false; // 判定为不可压下环体
        }

        if(mapData.GetBubbleData(pos, out var data) && IsCanHoldDownBubble(data)) // 当有数据，且可成环时
        {
            data.holdDown = true;
            // Ringing adds its cost at once but does not run OnTurnEnd, so it never sets the won
            // or lost state by itself.
            IncreasePressure(cost); // 增加压力
            RequestRefreshDisplay();
            return true;
        }

        return false;
    }

    #endregion

    #region 总负压值操作

    // 初始化压力值
    protected void InitPressureValue(int maxValue, int curValue = 0) 
    {
        // A new object is made on each restart, with initPressure as the starting value.
        pressureData = new PressureData() 
        {
            curValue = curValue,
            maxValue = maxValue
        };
    }

    // 增加压力
    protected void IncreasePressure(int value) 
    {
        // Negative amounts are ignored instead of being treated as a decrease.
        if(value >= 0) // 当值不需要为负
        {
            pressureData.curValue += value;

            // 当开启 exceedFull 且超出最大值时
            if(mapParams.exceedFull && pressureData.curValue > pressureData.maxValue)
            {
                // With exceedFull on, pressure is clamped to the maximum; with it off, pressure
                // can pass the maximum. CheckFullPressure counts either case as full.
                pressureData.curValue = pressureData.maxValue; // 修正为最大值
            }

            // 大于 0 才显示压力增加
            if(value > 0) 
            {
                DoPopupTextByType(PopupType.Bad, $"+{value}");
            }

            RequestRefreshDisplay(); // 请求刷新显示
        }
    }

    // 减少负压
    protected void ReducePressure(int value) 
    {
        if(value >= 0) // 当值不需要为负
        {
            pressureData.curValue -= value;
            // Pressure never drops below 0.
            pressureData.curValue = Mathf.Max(0, pressureData.curValue); // 防止翻车情况

            // 大于 0 才显示压力增加
            if(value > 0) 
            {
                // Relief shows as a Good popup at popupPosTfGood.
                DoPopupTextByType(PopupType.Good, $"+{value}");
            }

            RequestRefreshDisplay(); // 请求刷新显示
        }
    }

    // 检查压力是否满
    protected bool CheckFullPressure() 
    {
        // This is the loss condition checked at turn end: current pressure has reached the
        // maximum.
        return pressureData.curValue >= pressureData.maxValue;
    }

    // 确保压力值非负
    protected void EnsureNonNegativePressure() 
    {
        if(pressureData.curValue < 0) 
        {
            pressureData.curValue = 0;
        }
    }

    // 检查使用压力项是否会超过临界值（太满了就操作不了）
    protected bool CheckCostPressure(int value) 
    {
        // The test is strict: with maximum 10 and cost 2, current 7 is allowed (9) but 8 is
        // refused (10).
        return pressureData.curValue + value < pressureData.maxValue;
    }

    #endregion

    // 通知一个回合结束
    protected void OnTurnEnd() 
    {
        // 检查是否游戏胜利了
        if(CheckGameWin()) 
        {
            // 播放胜利音效
            PlayAudioGameWin();
            // Win is checked first; rings are burst bubbles too, so they count toward the win.
            OnGameWon();
        }
        // 否则检查是否游戏失败了
        else if(CheckFullPressure()) 
        {
            // 播放失败音效
            PlayAudioGameOver();
            OnGameOver();
        }
        
        // 确保压力值在合理范围，不会溢出或小于零
        EnsureNonNegativePressure();
    }

    #region 接口相关

    // 刷新每个气泡的周边 8 格数值(计算气泡本身已经已爆破的气泡不计入)
    protected void RefreshBubblesAroundTotal() 
    {
        // Every bubble is recomputed from scratch on each redraw, so around8Total matches current
        // pressures; neighbours off the map are skipped because their lookup fails.
        foreach(var bubbleData in mapData.EachBubbleData()) 
        {
            bubbleData.around8Total = 0;
            foreach(var p in Utils.EachDir8(bubbleData.pos)) // 遍历各方向
            {
                if(mapData.GetBubbleData(p, out var b) && !b.burstDone && !b.holdDown)
                {
                    bubbleData.around8Total += b.pressureValue; // 累加压力值
                }
            }
        }
    }

    #endregion

    #region 冒字效果

    // 初始化预制件池
    protected void InitPrefabPool() 
    {
        // 创建预制件池
        popupTextPool1 = new PrefabPool<PopupText>(popupTextPrefab1, transform);
        // Each pool has its own prefab, and a popup goes back to its own pool through the matching
        // finish callback.
        popupTextPool2 = new PrefabPool<PopupText>(popupTextPrefab2, transform);
    }

    // 创建冒字父 Tf
    protected void CreatePopupTextsTf()
    {
        // The PopupTexts parent is created only once; later calls leave it in place.
        if(popupTextsTf == null)
        {
            popupTextsTf = new GameObject("PopupTexts").transform;
            popupTextsTf.SetParent(transform, false);
        }
    }

    // 回收冒字项（本游戏中爆炸的冒字是移动的，因此播放动画时调用）
    protected void OnPopupTextAnimFinish1(PopupText popupText) 
    {
        popupTextPool1.Release(popupText);
    }

    // 回收冒字项（本游戏中爆炸的冒字是移动的，因此播放动画时调用）
    protected void OnPopupTextAnimFinish2(PopupText popupText) 
    {
        popupTextPool2.Release(popupText);
    }

    // 根据网格位置冒字（爆炸后计数的冒字）
    // gridPos -- 气泡在网格中的位置
    protected void DoPopupTextByPinch(Vector2Int gridPos, int pinchValue) 
    {
        // 计数冒字应该显示在气泡的上方，该位置就是气泡的位置
        if(mapDisplay.GetBubbleCenterPos(gridPos, out var worldPos)) 
        {
            // Nothing pops up if MapDisplay has no centre position for the cell.
            DoPopupText1(worldPos, pinchValue.ToString(), popupColorPinch);
        }
    }

    // 根据类型冒字（压力增加减少的冒字）
    protected void DoPopupTextByType(PopupType type, string text) 
    {
        // PopupType.Pinch has no case here and shows nothing; pinch popups go through
        // DoPopupTextByPinch instead.
        switch(type) 
        {
            case PopupType.Good: 
                DoPopupText2(popupPosTfGood.position, text, popupColorGood);
                break;
            case PopupType.Bad: 
                DoPopupText2(popupPosTfBad.position, text, popupColorBad);
                break;
        }
    }

    // 执行冒字1
    protected void DoPopupText1(Vector2 pos, string text, Color color) 
    {
        var popupText = popupTextPool1.Take();
        popupText.transform.SetParent(popupTextsTf, false);
        // The world position is set after reparenting, so the parent's transform does not shift
        // the popup.
        popupText.transform.position = pos; // 设置位置
        popupText.gameObject.SetActive(true);
        popupText.StartAnim(text, color, OnPopupTextAnimFinish1); // 动画播放完毕后回收
    }

    // 执行冒字2
    protected void DoPopupText2(Vector2 pos, string text, Color color) 
    {
        var popupText = popupTextPool2.Take();
        popupText.transform.SetParent(popupTextsTf, false);
        popupText.transform.position = pos; // 设置位置
        popupText.gameObject.SetActive(true);
        popupText.StartAnim(text, color, OnPopupTextAnimFinish2); // 动画播放完毕后回收
    }

    #endregion

    #region 按钮操作
    
    protected void BindButtonEvents() 
    {
        // 重新开始按钮
        buttonRestart.LeftClickEvent += OnClickButtonRestart;
        // 标记按钮
        buttonMark.LeftClickEvent += OnClickButtonMark;
    }

    protected bool CanClickButtons() 
    {
        // Only the chain flag is checked, so restart still works after a win or loss.
        return !chainBurstDoing;
    }

    // 点击 "重新开始"
    protected void OnClickButtonRestart() 
    {
        if(!CanClickButtons()) { return; }
        RestartGame();
    }

    // 点击 "标记"
    protected void OnClickButtonMark() 
    {
        // The mark toggle is not gated by CanClickButtons.
        SetMarkMode(!markMode);
    }

    // 设置是否标记模式
    protected void SetMarkMode(bool value) 
    {
        markMode = value;

        RefreshButtonMark(); // 刷新标记按钮
    }

    // 刷新 "标记" 按钮显示
    protected void RefreshButtonMark() 
    {
        // 让按钮显示符合 markMode 的对应显示项
        buttonMarkSpriteRenderer.sprite = btnMarkSprites[markMode ? 1 : 0];
    }

    #endregion

    #region 游戏状态处理

    // 当开始游戏时
    protected void OnGameStart() 
    {
        // 设置当前游戏状态
        curGameState = GameStateType.Playing;
    }

    // 当游戏失败时
    protected void OnGameOver() 
    {
        // 设置当前游戏状态
        curGameState = GameStateType.GameOver;
    }

    // 当游戏胜利时
    protected void OnGameWon() 
    {
        // 设置当前游戏状态
        curGameState = GameStateType.Won;
    }

    #endregion

    #region 统计逻辑
    
    /// <summary>
    /// Created anew on each restart; this code fills only the map settings and the start time.
    /// </summary>
    protected PlayStatistics playStatistics;

    // 重新开始进行游戏统计
    protected void RestartPlayStatistics() 
    {
        playStatistics = new PlayStatistics() 
        {
            mapWidth = mapParams.mapWidth,
            mapHeight = mapParams.mapHeight,
            maxPressure = mapParams.maxPressure,
            initPressure = mapParams.initPressure,
            holdDownCost = mapParams.holdDownCost,
            startTime = Time.time,
            endTime = 0,
            playTime = 0,
            maxPlayerPressure = 0,
            maxBubblePressure = 0,
            maxChainCount = 0,
            doHoldDownCount = 0,
            doPinchCount = 0,
            increasePressureCount = 0,
            reducePressureCount = 0,
            playerName = ""
        };
    }

    #endregion

    #region 游戏判定逻辑

    // 检查游戏是否胜利
    protected bool CheckGameWin() 
    {
        // 游戏胜利的条件为所有气泡已爆破
        foreach(var data in mapData.EachBubbleData()) 
        {
            if(!data.burstDone) 
            { 
                return false; // 失败
            }
        }
        return true; // 成功
    }

    #endregion

    #region 声音相关

    // 播放气泡爆开的声音
    protected void PlayAudioBubbleBurst()
    {
        // Played at once for every burst, whether pinched or chained.
        SingletonMonoBehaviour<AudioManager>.Inst.PlayAudio("BubbleBurst");
    }

    // 播放游戏胜利声音
    protected void PlayAudioGameWin() 
    {
        // Played audioDelayTime seconds later through a coroutine.
        PlayAudioDelayed(audioDelayTime, "GameWin");
    }

    // 播放游戏失败声音
    protected void PlayAudioGameOver() 
    {
        PlayAudioDelayed(audioDelayTime, "GameOver");
    }

    // 延迟一定时间处理后续逻辑
    protected void PlayAudioDelayed(float time, string audioKey)
    {
        StartCoroutine(PlayAudioDelayedCoroutine(time, audioKey));
    }

    // 延迟播放的协程
    protected IEnumerator PlayAudioDelayedCoroutine(float time, string audioKey)
    {
        yield return new WaitForSeconds(time);
        SingletonMonoBehaviour<AudioManager>.Inst.PlayAudio(audioKey);
    }

    #endregion

    #region Unity 相关

    [SerializeField][Range(0, 5)] protected float audioDelayTime = 1;

    /// <summary>
    /// Wiring happens in Awake, so handlers and popup pools exist before Start begins the first
    /// game.
    /// </summary>
    protected void Awake() 
    {
        CreatePopupTextsTf();
        InitPrefabPool();
        BindBubbleMouseEvents();
        BindButtonEvents();
    }

    protected void Update() 
    {
        UpdateRefreshDisplay();
    }

    // 启动时处理
    protected void Start() 
    {
        // 当启动游戏时，游戏未初始化，则重新开始游戏
        if(curGameState == GameStateType.None)
        {
            // Only the first Start builds a game; later games come from the restart button.
            RestartGame();
        }
    }

    #endregion
}
