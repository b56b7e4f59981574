/*
 * Detects a long press. Each pointer down restarts a timer of waitTime seconds, and when it
 * elapses, OnLongTap fires and IsInvoked becomes true, provided the pointer is still down, the
 * component is enabled and the pointer has barely moved from where it was pressed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;

/// <summary>
/// 長押し検知するやつ
/// </summary>
public class LongTapController : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    /// <summary>
    /// 長押しと判定する秒数
    /// </summary>
    [SerializeField]
    float waitTime = 0.5f;
    /// <summary>
    /// 長押し判定するボーダー
    /// </summary>
    const float TapDetectBorder = 0.0005f;

    /// <summary>
    /// 長押しされた際に呼ばれるイベント
    /// </summary>
    public UnityEvent OnLongTap;

    /// <summary>
    /// ボタンが押されているか
    /// </summary>
    bool pressed = false;

    /// <summary>
    /// ボタンが押された座標
    /// </summary>
    Vector2 pressedPos;

    /// <summary>
    /// 長押し判定がOKか
    /// </summary>
    public bool IsInvoked { get; private set; }

    /// <summary>
    /// ボタンが押されたときの処理
    /// </summary>
    public void OnPointerDown(PointerEventData eventData)
    {
        pressedPos = eventData.pressPosition;
        pressed = true;
        IsInvoked = false;
        // Stopping earlier timers means that only the latest press can fire.
        StopAllCoroutines();
        StartCoroutine(wait());
    }

    IEnumerator wait()
    {
        yield return new WaitForSeconds(waitTime);        
        // Movement is divided by screen width. With a Width of 1000, the squared limit of 0.0005
        // allows about 22 pixels of drift, since the square root of 0.0005 is about 0.022.
        var diff = ((Vector2)Input.mousePosition - pressedPos) / ScreenManager.Width;
        if (enabled && pressed && diff.sqrMagnitude < TapDetectBorder)
        {
            IsInvoked = true;
            OnLongTap.Invoke();
        }
    }

    /// <summary>
    /// ボタンが離されたときの処理
    /// </summary>
    public void OnPointerUp(PointerEventData eventData)
    {
        pressed = false;
    }
}
