/*
 * Shows the win or lose animation with its sound effect once the battle result is known, and stays
 * on screen until a touch calls onFinish. Skip plays the result instead of cutting it, so skipping
 * still shows the outcome.
 */
using Donuts.Common;
using Donuts.Models;
using Donuts.Tables;
using UnityEngine;
using UnityEngine.UI;

public class BattleEndPhase : BattlePhase
{
    private enum EventFrame
    {
        WinLoopStart = 22,

        WinLoopEnd = 60
    }

    [SerializeField]
    private SsSprite ssBattleEndWin;

    [SerializeField]
    private SsSprite ssBattleEndLose;

    /// <summary>
    ///     バトルの勝敗が分かるまで何もせずに待機しておく
    /// </summary>
    /// <param name="queue"></param>
    public override void Initialize(TaskQueue queue)
    {
        // NOP
    }

    public override void Play()
    {
        // Only winOrLose equal to 1 counts as a win; any other value shows the lose animation.
        if (manager.Battle.result.winOrLose != 1)
        {
            ssBattleEndLose.gameObject.SetActive(true);

            SoundManager.Instance.PlaySE(SE.BattleLose, false, 0f);
        }
        else
        {
            ssBattleEndWin.gameObject.SetActive(true);

            // Jumping from frame 60 back to 22 loops the win animation for as long as the sprite
            // stays active.
            ssBattleEndWin.AddFrameEvent((int)EventFrame.WinLoopEnd, () =>
            {
                ssBattleEndWin.AnimFrame = (int)EventFrame.WinLoopStart;
            });

            SoundManager.Instance.PlaySE(SE.BattleWin, false, 0f);
        }
    }

    /// <summary>
    ///     スキップはあり得ない
    /// </summary>
    protected override void onTouch()
    {
        onFinish();
    }

    /// <summary>
    ///     勝利画面は待機せずに表示させる
    /// </summary>
    public override void Skip()
    {
        // Unlike the base Skip, this calls neither destroyAnimations nor OnSkip.
        Play();
    }

    /// <summary>
    ///     アニメーションを完全に止めて待機する
    /// </summary>
    protected override void destroyAnimations()
    {
        ssBattleEndWin.gameObject.SetActive(false);
        ssBattleEndLose.gameObject.SetActive(false);

        gameObject.SetActive(false);
    }
}
