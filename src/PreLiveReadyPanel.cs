/*
 * Tap-to-ready overlay shown before a live. Initialize sends a tap anywhere on the panel to the
 * caller's callback, and PlayFade loops the background fading in and out. After each full fade
 * cycle the panel swaps readyTapImg between words[0] and words[1], hiding it instantly and fading
 * the new sprite in.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ライブ開始時に出るTapToReady表記
/// </summary>
public class PreLiveReadyPanel : MonoBehaviour
{
    /// <summary>フェードにかかる時間</summary>
    private const float FadeDuration = 0.5f;

    /// <summary>背景</summary>
    [SerializeField]
    private Image background;

    /// <summary>READY TAP 表記、 プレ様など</summary>
    [SerializeField]
    private Image readyTapImg;
    
    /// <summary>プレ様、ライブライバルはword配列に入れる</summary>
    [SerializeField]
    private Sprite[] words;

    /// <summary>全体ボタン</summary>
    [SerializeField]
    private Button button;

    /// <summary>
    /// 字のフェードインフェードアウト切り替えカウント
    /// プレ様、ライブライバルの場合は切り替えに使用
    /// </summary>
    private int cnt;

    /// <summary>
    /// 初期化
    /// 全体ボタンを登録
    /// </summary>
    /// <param name="onClicked">クリック時のコールバック</param>
    public void Initialize(Action onClicked)
    {
        button.onClick.AddListener(() => onClicked());
    }

    /// <summary>
    /// 背景のフェードを開始
    /// </summary>
    public void PlayFade()
    {
        StartCoroutine(startBackgroundFade());
    }

    /// <summary>
    /// 背景フェード用コルーチン
    /// </summary>
    /// <returns>-</returns>
    private IEnumerator startBackgroundFade()
    {
        // The loop runs until the coroutine is stopped; each cycle takes 2 × FadeDuration, which
        // is 1 second.
        while (true)
        {
            background.CrossFadeAlpha(1f, FadeDuration, false);
            yield return new WaitForSeconds(FadeDuration);
            background.CrossFadeAlpha(0f, FadeDuration, false);
            yield return new WaitForSeconds(FadeDuration);

            // The word change runs as a separate coroutine, so the background cycle carries on
            // without waiting for it.
            StartCoroutine(changeWord());
        }
    }

    /// <summary>
    /// 字フェード用コルーチン
    /// </summary>
    /// <returns>-</returns>
    private IEnumerator changeWord()
    {
        // 字を消す
        readyTapImg.CrossFadeAlpha(0f, 0f, false);
        // cnt alternates 0, 1, 0, so words needs at least two sprites, and the first swap shows
        // words[1].
        cnt = 1 - cnt;
        readyTapImg.sprite = words[cnt];
        // The image is resized to the new sprite's native size so each word keeps its own pixel
        // size.
        readyTapImg.SetNativeSize();
        readyTapImg.CrossFadeAlpha(1f, FadeDuration, false);
        yield return new WaitForSeconds(FadeDuration);
    }
}
