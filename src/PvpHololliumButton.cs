/*
 * Animates one star slot on the pre-live star bar: the star slides vertically while fading in or
 * out, and a separate charge image shrinks away before the slot's "off" tween is replayed.
 * Initialize must run first, because it stores the star's resting position and moves the star to
 * the start height that moveAnimation slides from. ShowStar and HideStar change the star only when
 * it is not already in that state. Each call stops the running slide before it starts the next
 * one.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.Events;

public class PvpHololliumButton : MonoBehaviour
{
    private const int DiffPos = 10;
    private const float WaitTime = 0.01f;
    private const float FadeDuration = 0.4f;
    private const float DiffScale = 0.05f;

    [SerializeField]
    private Image starImage;
    [SerializeField]
    private Image offImage;
    [SerializeField]
    private Image chargeImage;
    [SerializeField]
    private FrameTween offAppearTween;
    [Header("開始位置(終了位置からの相対座標)")]
    [SerializeField]
    private Vector2 startPosition;
    /// <summary>
    /// Resting local position, captured in Initialize before the star is moved away from it.
    /// </summary>
    private Vector2 starEndPosition;
    private Vector2 endScale;
    private bool isShow;

    public bool IsShow { get { return isShow; } }

    public void Initialize()
    {
        // Makes the star transparent at once (duration 0), so the first ShowStar fades it in from
        // nothing.
        starImage.CrossFadeAlpha(0f, 0f, false);
        starEndPosition = starImage.transform.localPosition;
        starImage.transform.SetLocalPositionY(startPosition.y);
    }

    public void ShowStar()
    {
        if (isShow == false)
        {
            isShow = !isShow;
            // Stops only the coroutines on this component, so a half-finished slide cannot keep
            // moving the star against the new one.
            StopAllCoroutines();
            StartCoroutine(moveAnimation(false));
        }
    }

    public void HideStar()
    {
        if (isShow == true)
        {
            isShow = !isShow;
            StopAllCoroutines();
            StartCoroutine(moveAnimation(true));
        }
    }

    public void SetCharge(System.Action callback)
    {
        // Input stays blocked until offAppearTween reports it has finished showing, and the same
        // listener then releases it.
        InputBlocker.Instance.Block();

        // The listener is added on each call and never removed, so calling this again on the same
        // slot adds another callback and another Release.
        offAppearTween.OnShowFinish.AddListener(() =>
        {
            callback();
            InputBlocker.Instance.Release();
        });

        offImage.CrossFadeAlpha(0f, 0f, false);
        offImage.gameObject.SetActive(true);
        chargeImage.gameObject.SetActive(true);
        StartCoroutine(chargeAnimation(() =>
        {

            offAppearTween.ReplayTween();
        }));
    }

    private IEnumerator moveAnimation(bool isReverse)
    {
        // Showing slides toward the stored resting position, and hiding slides back down toward
        // startPosition.
        var endPos = isReverse == false ? starEndPosition : startPosition;

        if (isReverse == true)
        {
            starImage.CrossFadeAlpha(0f, FadeDuration, false);
            // Moves 10 units every 0.01 s. For example, going from y 0 down to y -45 takes 5 steps
            // and ends at -50, so the final assignment below snaps the star to the exact target.
            while (starImage.transform.localPosition.y > endPos.y)
            {
                starImage.transform.AddLocalPositionY(-DiffPos);
                yield return new WaitForSeconds(WaitTime);
            }
        }
        else
        {
            starImage.CrossFadeAlpha(1f, FadeDuration, false);
            while (starImage.transform.localPosition.y < endPos.y)
            {
                starImage.transform.AddLocalPositionY(DiffPos);
                yield return new WaitForSeconds(WaitTime);
            }
        }

        // Snaps both x and y to the target, which also undoes any overshoot from the 10-unit
        // steps.
        starImage.transform.localPosition = endPos;
    }
    private IEnumerator chargeAnimation(System.Action callback)
    {
        chargeImage.CrossFadeAlpha(0f, FadeDuration, false);
        // Shrinks by 0.05 per axis every 0.01 s, so a scale of 1 needs about 20 steps. The loop
        // stops as soon as either axis reaches zero or below.
        while (chargeImage.transform.localScale.x > 0 && chargeImage.transform.localScale.y > 0)
        {
            chargeImage.transform.AddLocalScale(-DiffScale, -DiffScale, 0);
            yield return new WaitForSeconds(WaitTime);
        }
        chargeImage.transform.AddLocalScale(0, 0, 0);
        callback.Invoke();
    }
}
