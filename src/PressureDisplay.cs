/*
 * Shows a pressure bar with a value label and a status icon, or hides itself when given no data.
 * The foreground bar's x scale is the background's x scale times curValue/maxValue clamped to
 * 0..1. The icon is picked from iconSprites by how full the value is, with index 0 used for a win.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class PressureDisplay : MonoBehaviour
{
    [SerializeField]
    protected string textFormat = "{0}/{1}";

    [SerializeField]
    protected SpriteRenderer fgSpriteRenderer, bgSpriteRenderer;
    [SerializeField]
    protected TextMeshPro textMesh;
    [SerializeField]
    protected SpriteRenderer iconSpriteRenderer;
    [SerializeField]
    protected List<Sprite> iconSprites = new List<Sprite>();

    public void RefreshDisplay(PressureData data, bool isWon = false)
    {
        if (data == null)
        {
            gameObject.SetActive(false);
        }
        else
        {
            gameObject.SetActive(true);

            // Clamping keeps the bar inside the background: cur 12 with max 10 gives ratio 1, and
            // a negative cur gives 0. The 1f factor forces float division.
            var ratio = 1f * Mathf.Clamp(data.curValue, 0, data.maxValue) / data.maxValue;
            this.SetScaleX(this.fgSpriteRenderer.transform, ratio * (this.bgSpriteRenderer.transform.localScale.x));

            this.textMesh.text = string.Format(this.textFormat, data.curValue, data.maxValue);

            if (isWon)
            {
                this.iconSpriteRenderer.sprite = this.iconSprites[0];
            }
            else
            {
                // Thresholds are checked from the top: for max 10, cur 7 is below 8 but at least 6
                // and gives icon 3, while cur 2 falls under 3 and gives icon 1. iconSprites needs
                // at least six entries.
                if (data.curValue >= data.maxValue)
                {
                    this.iconSpriteRenderer.sprite = this.iconSprites[5];
                }
                else if (data.curValue >= data.maxValue * 0.8f)
                {
                    this.iconSpriteRenderer.sprite = this.iconSprites[4];
                }
                else if (data.curValue >= data.maxValue * 0.6f)
                {
                    this.iconSpriteRenderer.sprite = this.iconSprites[3];
                }
                else if (data.curValue >= data.maxValue * 0.3f)
                {
                    this.iconSpriteRenderer.sprite = this.iconSprites[2];
                }
                else if (data.curValue < data.maxValue * 0.3f)
                {
                    this.iconSpriteRenderer.sprite = this.iconSprites[1];
                }
                else
                {
                    this.iconSpriteRenderer.sprite = null;
                }
            }
        }
    }

    protected void SetScaleX(Transform tf,  float scaleX)
    {
        var localScale = tf.localScale;
        localScale.x = scaleX;
        tf.localScale = localScale;
    }
}
