/*
 * Moves the object back and forth around the local position it had when StartHover was called,
 * along range following a sine with period cycleTime. After endTime seconds it calls OnFinish.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

/// <summary>
/// overerやつ
/// </summary>
public class Hoverer : MonoBehaviour
{
    [SerializeField, Header("移動範囲")]
    Vector2 range;
    [SerializeField, Header("1周にかかる時間")]
    float cycleTime;
    [SerializeField, Header("終了時間(0なら無限)")]
    float endTime;

    Vector2 defaultPos;

    /// <summary>
    /// 終了時に呼ばれる
    /// </summary>
    public Action OnFinish;

    #region ほばー
    /// <summary>
    /// hover開始
    /// </summary>
    public void StartHover()
    {
        defaultPos = transform.localPosition;
        // Zero means endless: float.MaxValue keeps the loop running, and it overwrites the
        // serialized field.
        if (endTime == 0)
        {
            endTime = float.MaxValue;
        }
        StartCoroutine(move());
    }

    IEnumerator move()
    {
        for (float t = 0; t < endTime; t += Time.deltaTime)
        {
            // At t = cycleTime / 4 the sine is 1, which puts the object at defaultPos + range.
            float radian = Mathf.Sin(2 * Mathf.PI * t / cycleTime);
            transform.localPosition = defaultPos + range * radian;
            yield return null;
        }
        if (OnFinish != null) OnFinish();
    }
    #endregion
}
