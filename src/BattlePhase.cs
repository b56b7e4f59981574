/*
 * Base for each battle screen step: a driver calls Initialize with a TaskQueue for loading, then
 * Play, and the phase ends through onFinish, which runs destroyAnimations and then the Finish
 * callback. Touch input is polled every frame and routed to onTouch, which subclasses override to
 * finish the phase. The shared coney sprite shows a text balloon whose text visibility is driven
 * by frame events registered in Awake.
 */
using System;
using Donuts.Models;
using UnityEngine;
using UnityEngine.UI;

public abstract class BattlePhase : MonoBehaviour
{
    /// <summary>
    /// Frames of the coney animation at which its text is shown and hidden.
    /// </summary>
    private enum EventFrame
    {
        ShowConeyText = 10,

        HideConey = 37
    }

    public Action Finish;

    public Action OnSkip;

    [SerializeField]
    protected BattleManager manager;

    [SerializeField]
    protected SsSprite ssConey;

    [SerializeField]
    protected Battler battlePlayer;

    [SerializeField]
    protected Battler battleEnemy;

    [SerializeField]
    protected Text coneyText;

    /// <summary>
    /// Guards onFinish so destroyAnimations and Finish run at most once per instance, even when an
    /// animation end and a touch both call it.
    /// </summary>
    private bool didFinish = false;

    /// <summary>
    ///     Phaseが始まる前に必要であれば初期化を行う
    /// </summary>
    /// <param name="queue"></param>
    public abstract void Initialize(TaskQueue queue);

    /// <summary>
    ///     Phaseを開始させる
    /// </summary>
    public abstract void Play();

    /// <summary>
    ///     スキップされた場合は強制的に終了する
    /// </summary>
    protected abstract void destroyAnimations();

    protected virtual void Awake()
    {
        if (ssConey != null)
        {
            // Clearing first leaves exactly these two handlers on the coney sprite.
            ssConey.ClearFrameEvents();

            ssConey.AddFrameEvent((int)EventFrame.ShowConeyText, () =>
            {
                coneyText.gameObject.SetActive(true);
                onTextAppear();
            });

            ssConey.AddFrameEvent((int)EventFrame.HideConey, () =>
            {
                coneyText.gameObject.SetActive(false);
                // Called without an argument, this resets the text to the parameter's default so
                // the next balloon starts from it.
                updateConeyText();
            });
        }
    }

    private void Update()
    {
        // どのフェイズでも画面をタッチすればスキップできる
        if (Input.GetMouseButtonDown(0))
        {
            onTouch();
        }
    }

    protected virtual void onTouch()
    {
    }

    /// <summary>
    ///     Phaseが終了したときに呼ばれる
    /// </summary>
    protected void onFinish()
    {
        if (didFinish)
        {
            return;
        }

        didFinish = true;

        destroyAnimations();

        if (Finish != null)
        {
            Finish();
        }
    }

    /// <summary>
    ///     Phaseをスキップする
    /// </summary>
    public virtual void Skip()
    {
        // This path bypasses the didFinish guard and never calls Finish. OnSkip is invoked
        // directly, so it must be assigned before Skip is called on a phase that keeps this
        // implementation.
        destroyAnimations();
        OnSkip();
    }

    protected virtual void onTextAppear()
    {
    }

    protected void showConey(string text)
    {
        coneyText.text = text;

        ssConey.gameObject.SetActive(true);
        // Replay restarts the coney animation from the beginning, so the show and hide text frame
        // events fire again.
        ssConey.Replay();
    }

    protected void hideConey()
    {
        ssConey.AnimFrame = (int)EventFrame.HideConey;
        coneyText.gameObject.SetActive(false);
        ssConey.gameObject.SetActive(false);
    }

    protected void updateConeyText(string text = "")
    {
        coneyText.text = text;
    }
}
