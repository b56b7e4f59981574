/*
 * Animates a UI object into place over a fixed number of frames. It fades its CanvasRenderers and
 * interpolates local position and scale from a start offset to the pose the object had at Awake.
 * Awake captures that end pose and the initial start settings. StartTween turns the relative start
 * offset into an absolute position and runs the coroutine, StartReverseTween flips direction and
 * runs it again, and ReplayTween restores the saved start values first. A forward run ends with
 * OnShowFinish, a reverse run with OnHideFinish and destruction of the object, while SkipTween
 * stops coroutines and jumps straight to the final state.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// 指定したフレーム数だけかけてモーションするやつ
/// </summary>
public class FrameTween : MonoBehaviour
{
    /// <summary>
    /// アニメーションの長さ(フレーム)
    /// </summary>
    [SerializeField, Header("アニメーションの長さ(フレーム)")]
    int durationFrame = 4;

    /// <summary>
    /// 開始フレーム数
    /// </summary>
    [SerializeField, Header("開始フレーム数")]
    int startFrame = 0;
    Vector2 endPosition;				// 移動先の座標

    [SerializeField, Header("開始スケール")]
    Vector2 startScale = Vector2.one;
    Vector2 endScale;
    [SerializeField, Header("開始位置(終了位置からの相対座標)")]
    Vector2 startPosition;				// 動作開始座標
    Vector2 initStartPos;
    int initStartFrame;

    [SerializeField, Header("逆再生か")]
    bool isReverse;

    [SerializeField, Header("逆再生を禁止するか")]
    bool ignoreReverse;

    [Header("表示完了コールバック")]
    public UnityEvent OnShowFinish;

    [Header("非表示完了コールバック")]
    public UnityEvent OnHideFinish;

    void Awake()
    {
        initStartPos = startPosition;
        initStartFrame = startFrame;
        endPosition = transform.localPosition;
        endScale = transform.localScale;
    }

    //オブジェクトのα値や座標を変化させるコルーチン
    public void StartTween()
    {
        // startPosition is relative to the end position until this line. ReplayTween restores the
        // relative value so the offset is added afresh each time.
        startPosition += endPosition;
        transform.localPosition = startPosition;
        StartCoroutine(tween());
    }

    public void StartReverseTween()
    {
        if (!ignoreReverse)
        {
            // isReverse is toggled rather than set, so each call flips direction. Any startFrame
            // delay left is reused, and it is zero once a previous run has counted it down.
            isReverse = !isReverse;
            StartCoroutine(tween());
        }
    }

    public void ReplayTween()
    {
        startPosition = initStartPos;
        startFrame = initStartFrame;
        StartTween();
    }

    /// <summary>
    /// スキップ
    /// </summary>
    public void SkipTween()
    {
        StopAllCoroutines();
        transform.localPosition = endPosition;
        transform.localScale = endScale;
        var renderers = new List<CanvasRenderer>();
        getChildRenderers(transform, renderers);
        float a = 1;
        // A reverse run ends fully transparent and a forward run fully opaque, matching the last
        // rate used in tween.
        if (isReverse) a = 0;
        renderers.ForEach(re => re.SetAlpha(a));
    }


    IEnumerator tween()
    {
        var renderers = new List<CanvasRenderer>();
        getChildRenderers(transform, renderers);
        // Everything starts transparent, including during the startFrame delay. With durationFrame
        // 0 the loop below never runs, so alpha stays 0.
        renderers.ForEach(re => re.SetAlpha(0));

        //0が指定された場合は何もしない
        while (startFrame > 0)
        {
            yield return null;
            startFrame--;
        }

        //アニメーションがdurationFrame後に終了するように、
        //現在の座標から目的地（現位置＋移動先座標）までの距離を
        //アニメーションの長さで割って1フレームあたりの移動量を算出する。
        for (int i = 1; i <= durationFrame; i++)
        {

            // For example, durationFrame 4 gives rates 0.25, 0.5, 0.75 and 1; reversed, they
            // become 0.75, 0.5, 0.25 and 0. The last frame therefore lands exactly on the end pose
            // or the start pose.
            float rate = i / (float)durationFrame;
            //フレームのレートを元に座標を変化
            if (isReverse) rate = 1 - rate;
            transform.localPosition = Vector2.Lerp(startPosition, endPosition, rate);
            transform.localScale = Vector2.Lerp(startScale, endScale, rate);
            renderers.ForEach(re => re.SetAlpha(rate));
            yield return null;
        }

        if (isReverse)
        {
            OnHideFinish.Invoke();
            Destroy(gameObject);
        }
        else
        {
            OnShowFinish.Invoke();
        }
    }

    /// <summary>
    /// 子孫をすべて取得(FrameTweenは除く)
    /// </summary>
    /// <param name="target"></param>
    /// <param name="renderers"></param>
    void getChildRenderers(Transform target, List<CanvasRenderer> renderers)
    {
        // Stops at a descendant that has its own FrameTween, so nested tweens keep control of
        // their own renderers; the root itself is still included.
        if (target.GetComponent<FrameTween>() != null && target != transform)
        {
            return;
        }
        var re = target.GetComponent<CanvasRenderer>();
        if (re != null)
        {
            renderers.Add(re);
        }
        foreach (Transform child in target)
        {
            getChildRenderers(child, renderers);
        }
    }
}
