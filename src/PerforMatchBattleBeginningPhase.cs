/*
 * Plays the round-start title animation for the current fight round. Initialize stores the round
 * from the manager's fight data, and Play must come after it. Play uses that number to choose
 * which title sprite to show, hooks a frame event that starts the next phase and an end callback
 * that finishes this one, then replays the sprite.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 開始ラウンド演出を統括(ラウンド1／ラウンド2／ラウンド3).
/// </summary>
public class PerforMatchBattleBeginningPhase : PerforMatchBattlePhase
{
    /// <summary>
    /// アニメーションを呼び出すタイミング.
    /// </summary>
    private enum EventFrame
    {
        /// <summary>
        /// 次のフェイズの開始処理を呼び出す.
        /// </summary>
        NextPhase = 60,
    }

    /// <summary>アニメーション：「ラウンド1」.</summary>
    [SerializeField]
    private List<SsSprite> ssTitles;

    /// <summary>現在のラウンド.</summary>
    private int nowRound;

    /// <summary>
    /// アニメーション初期化処理.
    /// <pre>
    /// 1) ssアニメーションへの通達処理を設定
    ///     - 現在の試合のラウンドを取得
    /// 2) アニメーション設定なし
    /// </pre>
    /// </summary>
    /// <param name="queue">再生キュー.</param>
    public override void Initialize(TaskQueue queue)
    {
        // The round is 1-based, and Play maps round N to list entry N - 1.
        this.nowRound = (int)manager.TeamBattleFight.nowRound;
    }

    /// <summary>
    /// アニメーション再生処理.
    /// <pre>
    /// 1) 現在の試合のラウンドを元に、該当のシアターシーンの処理を再生
    /// 2) シアターシーンの再生終了イベント時の処理を設定
    /// 3) シアターシーンの再生終了時の処理を設定
    /// 4) シアターシーンを再生
    /// </pre>
    /// </summary>
    public override void Play()
    {
        SsSprite target;

        // A round outside 1..Count, or a null entry, falls back to the first title. For example,
        // with three titles, round 2 picks ssTitles[1] and round 0 or 4 picks ssTitles[0].
        if ((this.nowRound > 0) &&
            (this.nowRound <= this.ssTitles.Count) &&
            (this.ssTitles[nowRound - 1] != null))
        {
            target = this.ssTitles[this.nowRound - 1];
        }
        else
        {
            target = this.ssTitles[0];
        }

        target.gameObject.SetActive(true);
        // シアター終了チェック時の処理を設定
        target.AddFrameEvent((int)EventFrame.NextPhase, () =>
        {
            this.onNext();
        });

        // シアター終了処理の設定.
        target.AnimationFinished = _ =>
        {
            this.onFinish();
        };

        GameUtility.Replay(target);
    }

    /// <summary>
    /// ゲームオブジェクトを破棄する.
    /// </summary>
    protected override void destroyAnimations()
    {
        base.destroyAnimations();
        for (int i = 0; i < this.ssTitles.Count; i++)
        {
            Destroy(this.ssTitles[i].gameObject);
        }

        Destroy(this.gameObject);
    }
}
