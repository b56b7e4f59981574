/*
 * Runs the sisters time gauge. Points accumulate up to 100; reaching 100 enters extra mode, and
 * dropping below 80 while in it leaves again. Each switch notifies every toggler, replays an
 * effect and plays a sound. Start restores the saved mode and points from the play status.
 */
using UnityEngine;
using Donuts.Common;

public class SistersTimeManager : MonoBehaviour
{
    const int KeepBorder = 80;
    const int MaxPoint = 100;

    [SerializeField]
    private SsSprite gauge;
    [SerializeField]
    private SsSprite number;
    [SerializeField]
    private SsSprite effect;
    [SerializeField]
    private SsSprite upEffect;
    [SerializeField]
    private SsSprite[] toggleEffects;
    [SerializeField]
    private SistersTimeToggler[] togglers;

    public bool IsExtra { get; private set; }
    public int Point { get; private set; }

    void Start()
    {
        toggleEffects.ForEach(t => t.SetHideOnFinished());

        IsExtra = LiveStagePlayStatus.Instance.IsExtra;
        if (IsExtra)
        {
            togglers.ForEach(t => t.OnChange(true));
            number.gameObject.SetActive(false);
        }

        AddPoint(LiveStagePlayStatus.Instance.SistersPoint);
    }

    public void AddPoint(Evaluation evaluation)
    {
        AddPoint(LiveStageConfig.Instance.sistersPoints[(int)evaluation]);
    }

    public void AddPoint(int p)
    {
        // Clamped to 0..100, so gains past the maximum are lost.
        Point = Mathf.Clamp(Point + p, 0, MaxPoint);

        // Entering takes 100 but leaving takes falling below 80, so small losses don't flip the
        // mode back and forth.
        if (!IsExtra && Point == MaxPoint)
            toggle(true);
        else if (IsExtra && Point < KeepBorder)
            toggle(false);

        if (IsExtra)
        {
            // In extra mode the gauge covers only 80..100; for example, 90 points gives the
            // halfway frame.
            var rate = (Point - KeepBorder) / (float)(MaxPoint - KeepBorder);
            gauge.AnimFrame = Mathf.Lerp(0, gauge.EndFrame, rate);
        }
        else
        {
            // Outside extra mode, the frame number equals the point count.
            number.AnimFrame = Point;
            gauge.AnimFrame = Point;
            upEffect.AnimFrame = 0;
            upEffect.Play();
        }
        effect.gameObject.SetActive(Point >= KeepBorder);
    }

    private void toggle(bool isExtra)
    {
        IsExtra = isExtra;
        for (int i = 0; i < togglers.Length; i++)
        {
            if (togglers[i] != null)
                togglers[i].OnChange(IsExtra);
        }

        // The number label changes one frame later.
        StartCoroutine(GameUtility.WaitFrame(() => number.gameObject.SetActive(!IsExtra), 1));
        GameUtility.SimpleReplay(toggleEffects[isExtra ? 1 : 0]);
        SoundManager.Instance.PlaySE("InGameSE_SistersTime" + (isExtra ? "Start" : "End"));
    }
}
