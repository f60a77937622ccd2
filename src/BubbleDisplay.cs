/*
 * Renders one bubble cell from a BubbleData and forwards its mouse clicks. RefreshDisplay first
 * picks one of three looks (a mark value, a ring, or plain text), then sets the background scale
 * from the pressure in a separate step. A null BubbleData hides the whole object. Clicks come from
 * a Clickable component bound in Awake and are raised again with bubblePos, so a listener learns
 * which cell was hit only if bubblePos was set on this instance.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class BubbleDisplay : MonoBehaviour
{
    [SerializeField] protected TextMeshPro textMesh1; // 气泡压力值显示
    [SerializeField] protected TextMeshPro textMesh2; // 气泡标记值显示
    [SerializeField] protected SpriteRenderer bgSpriteRenderer;
    [SerializeField] protected Sprite bubbleSprite;
    [SerializeField] protected Sprite circleSprite; // 用于显示环体的 Sprite
    [SerializeField] protected bool debugMode; // 调试模式
    [SerializeField] protected Clickable bubbleClickable;
    [SerializeField] protected Color normalTextColor = Color.black; // 普通文本显示颜色
    [SerializeField] protected Color markTextColor = Color.blue; // 标记值文本显示颜色
    [SerializeField] protected Color notBurstColor = Color.white; // 未爆破时气泡的颜色
    [SerializeField] protected Color burstDoneColor = Color.gray; // 已爆破时气泡的颜色
    [SerializeField] protected Color holdDownColor = new Color(143 / 255.0f, 86 / 255.0f, 59 / 255.0f); // 环体时气泡的颜色
    [SerializeField] protected Vector3 normalBgScale = new Vector3(0.8f, 0.8f, 1); // 背景的普通比例
    [SerializeField] protected Vector3 inflateBgScale = new Vector3(0.95f, 0.95f, 1); // 背景膨胀的比例
    /// <summary>
    /// Grid cell this display stands for; it is the only argument the three click delegates
    /// receive.
    /// </summary>
    [HideInInspector] public Vector2Int bubblePos = Vector2Int.zero; // 气泡的位置
    // 事件(使用 GameMain.ClickBubbleDelegate 作为事件类型)
    public GameMain.ClickBubbleDelegate leftClickEvent;
    public GameMain.ClickBubbleDelegate rightClickEvent;
    public GameMain.ClickBubbleDelegate leftDoubleClickEvent;

    // 刷新显示
    public void RefreshDisplay(BubbleData data) 
    {
        // A null entry hides the cell without clearing its contents, so later non-null data shows
        // it again through SetActive(true).
        if(data == null) // 空数据，则不显示
        {
            gameObject.SetActive(false);
            return;
        }
        else // 有数据，续显示
        {
            gameObject.SetActive(true);
        }

        // Both text objects are reset on every refresh, because SetActive persists and a reused
        // display could still carry the question mark or a hidden textMesh1 from its previous
        // state.
        textMesh1.gameObject.SetActive(true);
        textMesh2.gameObject.SetActive(false);

        bgSpriteRenderer.sprite = bubbleSprite; // 背景样式默认为 bubbleSprite

        // The colour is chosen before the branches so the ring branch can overwrite it; a ring,
        // which is always burst, therefore shows holdDownColor instead of burstDoneColor.
        bgSpriteRenderer.color = data.burstDone ? burstDoneColor : notBurstColor; // 根据是否爆破来决定背景颜色

        // 若气泡已标记且未爆破(自环体的情况不会显示标注值)
        if(data.burstDone == false && data.holdDown == false && data.markValue > 0)
        {
            textMesh1.color = markTextColor;
            // A mark replaces the pressure text, even in debug mode.
            textMesh1.text = data.markValue.ToString();

            // 如果已标记但值有改变，那么就在标记值右下角显示一个小问号
            if(data.changedAfterMark)
            {
                textMesh2.gameObject.SetActive(true);
                textMesh2.color = markTextColor;
                textMesh2.text = "?";
            }
        }
        else if(data.holdDown == true)
        {
            // Rings show no number at all, whatever around8Total or markValue hold.
            textMesh1.gameObject.SetActive(false);
            bgSpriteRenderer.sprite = circleSprite; // 将背景样式设为 circleSprite
            bgSpriteRenderer.color = holdDownColor; // 将背景染色
        }
        else // 不显示标记值和环体
        {
            textMesh1.color = normalTextColor;

            // 如果气泡已爆破，那么就显示周边非爆破气泡的总压力值
            if(data.burstDone)
            {
                // around8Total is recomputed by GameMain before each map redraw; 0 means no
                // unburst, non-ring neighbour is left, so the cell stays blank.
                if(data.around8Total > 0) 
                {
                    textMesh1.text = data.around8Total.ToString();
                }
                else // 如果总压力值为 0，那么就什么都不显示
                {
                    textMesh1.text = "";
                }
            }
            else // 显示气泡的压力值
            {
                if(debugMode) // 调度模式下显示气泡压力值
                {
                    textMesh1.text = data.pressureValue.ToString(); // 显示气泡的压力值
                }
                else // 非调试模式下不显示气泡压力值
                {
                    textMesh1.text = "";
                }
            }
        }

        // 当非环体的未爆破气泡压力值超过规定值时，背景大小膨胀为原有的 1.2 倍
        if(data.burstDone == false && 
           data.holdDown == false &&
           data.pressureValue >= GameLogic.MaxBubbleValue)
        {
            // The test is >=, so a bubble at exactly MaxBubbleValue (6 by default) already swells,
            // while chain bursting in GameMain needs strictly more.
            bgSpriteRenderer.transform.localScale = inflateBgScale; // 膨胀为原有的 1.2 倍
        }
        else // 正常大小
        {
            bgSpriteRenderer.transform.localScale = normalBgScale;
        }
    }

    // 绑定鼠标事件
    protected void BindClickEvents() 
    {
        // 在 OnXXX 中调用相应事件
        bubbleClickable.LeftClickEvent += OnLeftClick;
        bubbleClickable.RightClickEvent += OnRightClick;
        bubbleClickable.LeftDoubleClickEvent += OnLeftDoubleClick;
    }

    protected void Awake() 
    {
        // Binding happens in Awake, so bubbleClickable must already be assigned when the object
        // wakes.
        BindClickEvents();
    }

    protected void OnLeftClick() 
    {
        // With no listener assigned, the null-conditional invoke drops the click.
        leftClickEvent?.Invoke(bubblePos);
    }
    
    protected void OnRightClick() 
    {
        rightClickEvent?.Invoke(bubblePos);
    }

    protected void OnLeftDoubleClick() 
    {
        leftDoubleClickEvent?.Invoke(bubblePos);
    }
}
