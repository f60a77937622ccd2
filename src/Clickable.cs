/*
 * Turns Unity's per-object mouse callbacks into left click, double click, right click and hover
 * events. A second left release within maxDoubleClickInterval raises the double-click event
 * instead of another single click, so every double click is preceded by a single click event. A
 * right click is tracked by a flag and needs both press and release while the pointer stays over
 * the object.
 */
using UnityEngine;

// 用于监听对象的一些鼠标事件
// 给气泡等会收到鼠标事件影响的对象挂上这个组件，即可收集鼠标事件了
public class Clickable : MonoBehaviour
{
    // 事件
    public delegate void ClickEventDelegate();
    public event ClickEventDelegate LeftClickEvent;
    public event ClickEventDelegate RightClickEvent;
    public event ClickEventDelegate LeftDoubleClickEvent;

    // 上次左击的时间
    protected float lastLeftClickTime = -10;
    // 在右击保持的状态
    protected bool rightPressingAndStay = false;
    // 最大双击的间隔，超过该间隔则判定为不是连续双击
    [SerializeField][Range(0.1f, 1)] protected float maxDoubleClickInterval = 0.3f; 

    // 当在其上松开鼠标左键时调用该函数
    protected void OnMouseUpAsButton()
    {
        // 间隔少于指定间隔，则表示双击
        if(Time.time - lastLeftClickTime <= maxDoubleClickInterval)
        {
            // 通知双击事件
            LeftDoubleClickEvent?.Invoke();

            // Resetting the time makes a third quick click count as a new single click; the
            // initial -10 likewise makes the very first click a single.
            lastLeftClickTime = -10; // 设为负值，防止 3 次以上快速连击也判定为双击
        }
        else
        {
            // 通知单击事件
            LeftClickEvent?.Invoke();

            lastLeftClickTime = Time.time; // 记录本次左击时间
        }
    }

    // 当鼠标在其上并保持的过程中，每一帧都调用该函数
    protected void OnMouseOver()
    {
        // 处理右击的情况
        if (!rightPressingAndStay && Input.GetMouseButtonDown(1)) { rightPressingAndStay = true; }
        // Leaving the object clears the flag, so a right press that starts here and is released
        // elsewhere raises nothing.
        if (rightPressingAndStay && Input.GetMouseButtonUp(1)) 
        {
            RightClickEvent?.Invoke(); // 通知右击事件
            rightPressingAndStay = false;
        }
    }

    public delegate void HoverEventDelegate();
    public event HoverEventDelegate EnterEvent;
    public event HoverEventDelegate ExitEvent;

    // 当鼠标指针进入时调用该函数
    protected void OnMouseEnter() 
    {
        EnterEvent?.Invoke();
    }

    // 当鼠标指针离开时调用该函数
    protected void OnMouseExit() 
    {
        ExitEvent?.Invoke();

        rightPressingAndStay = false; // 认为没有按下
    }
}
