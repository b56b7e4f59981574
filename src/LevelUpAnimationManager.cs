/*
 * Plays the level-up effect. Input is blocked and a dim overlay fades in; after FadeTime the
 * sprite animation and sound start. When the animation finishes, input is released, the animation
 * is hidden, the overlay fades out and OnFinished is raised.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// レベルアップ演出を表示するクラス
/// </summary>
public class LevelUpAnimationManager : MonoBehaviour
{
    [SerializeField] private SsSprite levelUpAnim;
    [SerializeField] private Image fadeFilter;

    private const float FadeTime = 0.3f;
    private const float FadeAlpha = 0.2f;

    public event Action OnFinished;

    /// <summary>
    /// アニメーションを再生する
    /// </summary>
    public void Play()
    {
        SendLevelUpEvent();

        InputBlocker.Instance.Block();
        // A zero-length fade to alpha 0 clears the overlay first, so the real fade always starts
        // from transparent.
        fadeIn(0f, 0f);
        fadeIn();

        // フェードが終わったらアニメーションを再生し始める
        StartCoroutine(GameUtility.WaitSeconds(() =>
        {
            GameUtility.Replay(levelUpAnim);
            SoundManager.Instance.PlaySE(SE.LevelUp, true, 0f);

            // アニメーションが終わったらフェードを外す.
            levelUpAnim.AnimationFinished = _ =>
            {
                InputBlocker.Instance.Release();

                levelUpAnim.gameObject.SetActive(false);
                fadeOut();

                if (OnFinished != null) { OnFinished(); }
            };
        }, FadeTime));
    }

    /// <summary>
    /// 画面をフェードインする
    /// </summary>
    /// <param name="alpha">透明度</param>
    /// <param name="duration">かかる時間</param>
    private void fadeIn(float alpha = FadeAlpha, float duration = FadeTime)
    {
        fadeFilter.gameObject.SetActive(true);

        var config = new CanvasRendererFadeConfig(0f, alpha, duration, this);
        fadeFilter.canvasRenderer.FadeAlpha(config);
    }

    /// <summary>
    /// 画面から暗幕を外す
    /// </summary>
    /// <param name="duration">かかる時間</param>
    private void fadeOut(float duration = FadeTime)
    {
        // The overlay is deactivated only once the fade has finished.
        var config = new CanvasRendererFadeConfig(FadeAlpha, 0f, duration, this, () =>
        {
            fadeFilter.gameObject.SetActive(false);
        });
        fadeFilter.canvasRenderer.FadeAlpha(config);
    }

    private void SendLevelUpEvent()
    {
        string userLevel = string.Format("UserLevel{0}", Donuts.Common.SingletonBase<Player>.Instance.UserStatus.level);
    }
}
