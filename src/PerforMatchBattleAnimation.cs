/*
 * Plays the one-time opening sequence of the battle screen as a chain of tweens. Initialize hides
 * every piece and registers the OnShowFinish listeners, so the chain only moves forward if it ran
 * before Play. Play blocks input and grows the VS line, then shows the stage frame, then the start
 * button and relation, then the unit panels, then the player and rival cards fading in one after
 * another, and last the VS logo, each step after a short wait. When the logo finishes, input is
 * released and the flash coroutine ends the sequence. While the sequence plays, holding the mouse
 * button makes Update call skip, which jumps every element to its final state.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// パフォーマッチバトル開始演出
/// </summary>
public class PerforMatchBattleAnimation : MonoBehaviour
{
    /// <summary>演出バーンの再生時間</summary>
    const float VsFrameDuration = 0.25f;
    /// <summary>カードのフェード時間</summary>
    const float CardFadeTime = 0.15f;
    /// <summary>待機時間</summary>
    const float WaitTime = 0.1f;
    /// <summary>
    /// 強調演出の回数
    /// </summary>
    const int MaxFlashCount = 3;
    /// <summary>
    /// 点滅速度
    /// </summary>
    const float FlashSpeed = 0.02f;
    /// <summary>
    /// 点滅終わりの待機時間
    /// </summary>
    const float FlashWait = 0.08f;

    [SerializeField]
    Image vsLine = null;

    [SerializeField]
    FrameTween vsLogo = null;

    [SerializeField]
    FrameTween stageFrame = null;

    [SerializeField]
    PerforMatchBattleUnitPanel playerPanel = null;

    [SerializeField]
    FrameTween playerTween = null;

    [SerializeField]
    PerforMatchBattleUnitPanel rivalPanel = null;

    [SerializeField]
    FrameTween rivalTween = null;

    [SerializeField]
    UIFader selectWarning = null;

    [SerializeField]
    FrameTween spyConey = null;

    [SerializeField]
    FrameTween startButton = null;

    [SerializeField]
    FrameTween relation = null;

    [SerializeField]
    AdditiveBlinkerBase vsLogoBlink;

    Image playerPanelFrame;
    Image rivalPanelFrame;

    PerforMatchBattleCard[] playerCards;
    PerforMatchBattleCard[] rivalCards;

    /// <summary>
    /// Stored by Play and invoked only at the end of flash.
    /// </summary>
    Action onFinish;
    /// <summary>
    /// Set by Play and cleared by flash or skip; Update checks it before calling skip.
    /// </summary>
    bool isPlaying;

    /// <summary>
    /// 初期化
    /// </summary>
    public void Initialize()
    {
        playerPanel.gameObject.SetActive(false);
        rivalPanel.gameObject.SetActive(false);
        stageFrame.gameObject.SetActive(false);
        startButton.gameObject.SetActive(false);
        spyConey.gameObject.SetActive(false);
        relation.gameObject.SetActive(false);
        vsLogo.gameObject.SetActive(false);
        // The line starts at zero height so Play can scale it up to 1.
        vsLine.transform.SetLocalScaleY(0);

        // Cards are cached here because the listeners and skip reuse these arrays, and they start
        // hidden so their fade-in is visible.
        playerCards = playerPanel.GetAllUnitCards();
        rivalCards = rivalPanel.GetAllUnitCards();
        playerCards.ForEach(c =>
        {
            c.gameObject.SetActive(false);
        });
        rivalCards.ForEach(c =>
        {
            c.gameObject.SetActive(false);
        });

        playerPanelFrame = playerPanel.GetComponent<Image>();
        rivalPanelFrame = rivalPanel.GetComponent<Image>();

        stageFrame.OnShowFinish.AddListener(() =>
        {
            showButton();
        });
        startButton.OnShowFinish.AddListener(() =>
        {
            showUnitPanels();
        });
        playerTween.OnShowFinish.AddListener(() =>
        {
            showUnitCards(playerCards);

            playerCards.ForEach(c =>
            {
                c.gameObject.SetActive(true);
            });

            // The logo waits until the last player card has faded in, e.g. 5 cards × 0.15 s = 0.75
            // s, and showVsLogo adds another 0.1 s.
            StartCoroutine(GameUtility.WaitSeconds(() =>
            {
                showVsLogo();
            }, CardFadeTime * playerCards.Length));
        });
        // Only the player cards' timing starts the VS logo; rival cards fade in alongside them.
        rivalTween.OnShowFinish.AddListener(() =>
        {
            rivalCards.ForEach(c =>
            {
                c.gameObject.SetActive(true);
            });
            showUnitCards(rivalCards);
        });
        vsLogo.OnShowFinish.AddListener(() =>
        {
            vsLogoBlink.StartBlink(VsFrameDuration, 1f);
            // Input is released as soon as the logo tween ends, before the flash cycles run.
            InputBlocker.Instance.Release();
            StartCoroutine(flash());
        });
    }

    /// <summary>
    /// 再生
    /// </summary>
    public void Play(Action callback = null)
    {
        // The block is released either by the VS logo finish listener or by skip.
        InputBlocker.Instance.Block();
        onFinish = callback;
        isPlaying = true;
        // The line grows to full height over 0.25 s, running in parallel with the 0.1 s wait
        // before the stage frame appears.
        iTween.ScaleTo(vsLine.gameObject, iTween.Hash("y", 1, "time", VsFrameDuration, "easetype", iTween.EaseType.linear));
        showStageRound();
    }

    /// <summary>
    /// ステージバー表示
    /// </summary>
    void showStageRound()
    {
        StartCoroutine(GameUtility.WaitSeconds(() =>
        {
            stageFrame.gameObject.SetActive(true);
            stageFrame.StartTween();
        }, WaitTime));
    }

    /// <summary>
    /// ユニットバー表示
    /// </summary>
    void showUnitPanels()
    {
        StartCoroutine(GameUtility.WaitSeconds(() =>
        {
            playerPanel.gameObject.SetActive(true);
            rivalPanel.gameObject.SetActive(true);
            spyConey.gameObject.SetActive(true);
            playerTween.StartTween();
            rivalTween.StartTween();
            spyConey.StartTween();
        }, WaitTime));
    }

    /// <summary>
    /// 次へ進むボタン表示
    /// </summary>
    void showButton()
    {
        StartCoroutine(GameUtility.WaitSeconds(() =>
        {
            startButton.gameObject.SetActive(true);
            relation.gameObject.SetActive(true);
            startButton.StartTween();
            relation.StartTween();
        }, WaitTime));
    }

    /// <summary>
    /// VSロゴ表示
    /// </summary>
    void showVsLogo()
    {
        StartCoroutine(GameUtility.WaitSeconds(() =>
        {
            vsLogo.gameObject.SetActive(true);
            vsLogo.StartTween();
        }, WaitTime));
    }

    /// <summary>
    /// カード群表示
    /// </summary>
    void showUnitCards(PerforMatchBattleCard[] targetUnitCards)
    {
        var fadeDuration = CardFadeTime;
        // One shared config fades every renderer from alpha 0 to 1 over 0.15 s.
        var config = new CanvasRendererFadeConfig(0f, 1f, fadeDuration, this);
        var delay = 0f;

        foreach (var card in targetUnitCards)
        {
            // The start times are staggered, so card 0 fades at 0 s, card 1 at 0.15 s and card 2
            // at 0.30 s.
            var waitDelay = delay;
            // Inactive children are included, so renderers on hidden objects are also set to 0
            // alpha and later faded.
            var renderes = card.GetComponentsInChildren<CanvasRenderer>(true);
            renderes.ForEach(r =>
            {
                r.SetAlpha(0f);
            });
            StartCoroutine(GameUtility.WaitSeconds(() =>
            {
                renderes.ForEach(r =>
                {
                    r.FadeAlpha(config);
                });
            }, waitDelay));
            delay = waitDelay + CardFadeTime;
        }
    }

    /// <summary>
    /// Each cycle fades out over 0.02 s, waits 0.02 s, fades back in and waits 0.08 s, so 3 cycles
    /// take about 0.3 s before the warning shows and the callback runs.
    /// </summary>
    IEnumerator flash()
    {
        int cnt = 0;
        Image img = vsLogo.GetComponent<Image>();
        while (cnt < MaxFlashCount)
        {
            img.CrossFadeAlpha(0f, FlashSpeed, false);
            yield return new WaitForSeconds(FlashSpeed);
            img.CrossFadeAlpha(1f, FlashSpeed, false);
            yield return new WaitForSeconds(FlashWait);
            cnt++;
        }
        selectWarning.gameObject.SetActive(true);
        isPlaying = false;

        if (onFinish != null)
        {
            onFinish();
        }
    }

    void Update()
    {
        // GetMouseButton is true on every frame the button is held, but skip only runs while
        // isPlaying is set.
        if (isPlaying && Input.GetMouseButton(0))
        {
            skip();
        }
    }

    /// <summary>
    /// スキップ
    /// </summary>
    void skip()
    {
        isPlaying = false;
        // This stops any pending WaitSeconds step and the flash coroutine, so on this path the
        // Play callback is not invoked.
        StopAllCoroutines();
        iTween.Stop(vsLine.gameObject);
        vsLine.transform.SetLocalScaleY(1f);

        playerPanel.gameObject.SetActive(true);
        rivalPanel.gameObject.SetActive(true);
        stageFrame.gameObject.SetActive(true);
        startButton.gameObject.SetActive(true);
        spyConey.gameObject.SetActive(true);
        relation.gameObject.SetActive(true);
        vsLogo.gameObject.SetActive(true);
        selectWarning.gameObject.SetActive(true);

        skipUnitCardAnimations(playerCards);
        skipUnitCardAnimations(rivalCards);

        // SkipTween is called on every FrameTween under this object, including inactive ones.
        var tweens = GetComponentsInChildren<FrameTween>(true);
        tweens.ForEach(t => t.SkipTween());
        // The blink and the input release are done directly here, matching what the VS logo finish
        // listener does.
        vsLogoBlink.StartBlink(VsFrameDuration, 1f);
        InputBlocker.Instance.Release();
    }

    /// <summary>
    /// Activates the cards and forces every renderer, including inactive ones, to full alpha,
    /// undoing the 0 alpha set by showUnitCards.
    /// </summary>
    void skipUnitCardAnimations(PerforMatchBattleCard[] targetUnit)
    {
        targetUnit.ForEach(c =>
        {
            c.gameObject.SetActive(true);
        });

        foreach (var card in targetUnit)
        {
            var renderes = card.GetComponentsInChildren<CanvasRenderer>(true);
            renderes.ForEach(r =>
            {
                r.SetAlpha(1f);
            });
        }
    }
}
