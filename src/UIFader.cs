/*
 * Fades the alpha of a Graphic on the same object between MinFadeAlpha and MaxFadeAlpha using
 * iTween. Awake caches the Graphic and may start the fade. StartFade hands iTween the range,
 * duration and loop type. iTween then calls fadeUpdate with each interpolated value and calls
 * fadeComplete at the end, which raises OnComplete.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
//テキストやImageなどの表示を操作する機能

public class UIFader : MonoBehaviour
{
    public float MinFadeAlpha;
    public float MaxFadeAlpha = 1f;
    /// <summary>
    /// Duration in seconds, about 0.833 by default.
    /// </summary>
    public float Time = 5f / 6f;
    public FadeType Type;
    /// <summary>
    /// 何回繰り返すのか(LoopType.Pingpong)を指定したときはPlayOnAwakeのチェックを外す事(Awake時に起動してしまうため)
    /// </summary>
    public bool PlayOnAwake = true;  // 自動起動するか
    public UnityEvent OnComplete;

    // フェード対象のUIを入れておく
    private Graphic obj;

    public enum FadeType
    {
        FadeIn = 0,
        FadeOut = 1,
        PingPong = 2,
        None = 3,
    }
    private void Awake()
    {
        obj = GetComponent<Graphic>();
        if (PlayOnAwake)
        {
            StartFade();
        }
    }

    // フェード設定を更新
    public void StartFade()
    {
        // Only FadeOut runs from max to min; FadeIn, PingPong and None all run from min to max,
        // and only PingPong loops.
        iTween.ValueTo(this.gameObject, iTween.Hash(
            "from", Type == FadeType.FadeOut ? MaxFadeAlpha : MinFadeAlpha,
            "to", Type == FadeType.FadeOut ? MinFadeAlpha : MaxFadeAlpha,
            "time", Time,
            "onupdate", "fadeUpdate",
            "oncomplete", "fadeComplete",
            "oncompleteparams", string.Empty,
            "looptype", Type == FadeType.PingPong ? iTween.LoopType.pingPong : iTween.LoopType.none));
    }

    // 上記タイミング毎に処理
    void fadeUpdate(float v)
    {
        Color color = obj.color;
        color.a = v;
        obj.color = color;
    }

    void fadeComplete()
    {
        OnComplete.Invoke();
    }
}
