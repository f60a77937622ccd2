/*
 * Animates a floating text label. StartAnim sets text, color and a finish callback, then Update
 * advances time each frame and drives the label's local y, x/y scale and alpha from three curves
 * sampled at normalized time. When elapsed time reaches animTotalTime the object deactivates
 * itself and invokes the callback once.
 */
using UnityEngine;
using TMPro;
using System;

public class PopupText : MonoBehaviour
{
    #region Configs
    [SerializeField, Range(0, 10)]
    protected float animTotalTime = 4;

    [SerializeField]
    protected TextMeshPro textMesh;

    [SerializeField]
    protected AnimationCurve moveCurve;

    [SerializeField]
    protected AnimationCurve scaleCurve;

    [SerializeField]
    protected AnimationCurve disapperCurve;
    #endregion


    #region Anim
    protected bool animPlaying;
    protected float curAnimTime;

    public delegate void PopupAnimCallbackDelegate(PopupText popupText);
    protected PopupAnimCallbackDelegate onFinishCb;

    public void StartAnim(string text, Color color, PopupAnimCallbackDelegate cb)
    {
        this.textMesh.text = text;
        this.textMesh.color = color;
        this.onFinishCb = cb;

        this.animPlaying = true;
        this.curAnimTime = 0;

        // Applies the curves at t = 0 right away so the first frame already shows the start pose.
        this.UpdateAnim(0);
    }

    public void FinishAnim()
    {
        // The callback is cleared before it is invoked, so a callback that calls StartAnim again
        // keeps its new callback.
        var localOnFinish = this.onFinishCb;
        this.onFinishCb = null;

        this.animPlaying = false;
        this.curAnimTime = 0;
        this.gameObject.SetActive(false);

        localOnFinish?.Invoke(this);
    }
    #endregion



    protected void UpdateAnim(float deltaTime)
    {
        if (this.animPlaying)
        {
            this.curAnimTime += deltaTime;

            // With animTotalTime 0 this check passes at once, so StartAnim finishes immediately
            // and the division below is never reached.
            if (this.curAnimTime >= this.animTotalTime)
            {
                this.FinishAnim();
            }
            else
            {
                // t runs from 0 toward 1; one second into a four-second animation samples each
                // curve at 0.25.
                var t = this.curAnimTime / this.animTotalTime;

                var localPos = this.textMesh.transform.localPosition;
                localPos.y = this.moveCurve.Evaluate(t);
                this.textMesh.transform.localPosition = localPos;

                var localScale = this.textMesh.transform.localScale;
                localScale.x = localScale.y = this.scaleCurve.Evaluate(t);
                this.textMesh.transform.localScale = localScale;

                var color = this.textMesh.color;
                color.a = this.disapperCurve.Evaluate(t);
                this.textMesh.color = color;
            }
        }
    }

    protected void Update()
    {
        this.UpdateAnim(Time.deltaTime);
    }
}
