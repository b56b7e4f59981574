/*
 * Plays the closing result sequence. Initialize queues a task that copies the fight's turn list
 * and resets both result displays. Play then hides the audience effects, shows this object, starts
 * its child tweens and arms a one-second timer. Each goNextTurn step dequeues one turn, plays a
 * damage sound, updates both remaining HP values and arms the timer again, so turns advance every
 * second or on each tap. Steps only run after OnShow sets canTap, and once OnFinishAllAnimation
 * sets isFinished, a tap ends the phase.
 */
using Donuts.Network;
using NetworkModel;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 勝敗対決演出を統括.
/// 表示される情報はこちらを参照.
/// <see cref="PerforMatchBattleAnimationResult"/>
/// </summary>
public class PerforMatchBattleEndPhase : PerforMatchBattlePhase
{
    /// <summary>プレイヤー側の結果表示.</summary>
    [SerializeField]
    private PerforMatchBattleAnimationResultPlayer player;

    /// <summary>対戦相手側の結果表示.</summary>
    [SerializeField]
    private PerforMatchBattleAnimationResultPlayer enemy;

    /// <summary>タップでスキップのテキストオブジェクト.</summary>
    [SerializeField]
    private GameObject tapToSkip;

    /// <summary>タップで次へのテキストオブジェクト.</summary>
    [SerializeField]
    private GameObject tapToNext;

    /// <summary>試合の結果が入っている.</summary>
    private Queue<TeamBattleTurn> turns;

    /// <summary>演出全体のタップを受け取るかどうか.</summary>
    private bool canTap;

    /// <summary>演出表示が終わったかどうか.
    /// <para>最後の結果表示だけはスキップできない匙加減として.</para></summary>
    private bool isFinished;

    /// <summary>
    /// 初期化メソッド.
    /// <para>ここでは、表示用の勝利数をリセットしている.【バグ対策】</para>
    /// </summary>
    /// <param name="queue">演出用キュー.</param>
    public override void Initialize(TaskQueue queue)
    {
        // The work is deferred into the queue, and queue.Next hands control to the following task
        // once the displays are reset.
        queue.Enqueue(() =>
        {
            // The turns are copied into a fresh queue, so dequeuing them here leaves the fight's
            // turnList as it was.
            this.turns = new Queue<TeamBattleTurn>(manager.TeamBattleFight.turnList);

            // 勝利数の描画をリセットする為に初期化処理が必要
            var status = PerforMatchPlayStatus.Instance;
            this.player.SetData(status.UserStatus.team, manager.BattlePlayer.CardList);
            var rivalStatus = status.BattlePreparation.teamBattleRivalStatus;
            this.enemy.SetData(rivalStatus.team, manager.BattleRival.CardList);
            queue.Next();
        });
    }

    /// <summary>
    /// アニメーションの再生メソッド.
    /// <para>このセグメントでは、演出系のアニメーションは全て隠して「最初」から開始するように再生している.</para>
    /// </summary>
    public override void Play()
    {
        // いらないので削除
        manager.BattlePlayer.HideAudienceEffect();
        manager.BattleRival.HideAudienceEffect();

        // 表示
        this.gameObject.SetActive(true);
        GetComponentsInChildren<FrameTween>().ForEach(t =>
        {
            t.StartTween();
        });

        // The first turn step runs after one second. If OnShow has not set canTap by then, the
        // step returns without scheduling another.
        StartCoroutine(GameUtility.WaitSeconds(this.goNextTurn, 1.0f));
    }

    /// <summary>
    /// 演出の表示が完了した時に呼ばれ、タップを受け付けるようにする.
    /// </summary>
    public void OnShow()
    {
        this.canTap = true;
        this.tapToSkip.SetActive(true);
    }

    /// <summary>
    /// 演出がスキップされた時に呼ばれる.
    /// </summary>
    public override void Skip()
    {
        // Skipping replays the phase from its start instead of jumping to the result.
        this.Play();
    }

    /// <summary>
    /// タッチされた時に呼ばれる.
    /// </summary>
    protected override void onTouch()
    {
        if (this.isFinished)
        {
            this.onFinish();
        }
        else
        {
            this.goNextTurn();
        }
    }

    /// <summary>
    /// 次のターンに移行する.<br/>
    /// 現在のターンの内容を利用してゲームの表示を更新する.
    /// </summary>
    private void goNextTurn()
    {
        // Stopping the pending timer first keeps a tap and the timer from both advancing, so each
        // call moves at most one turn.
        this.StopAllCoroutines();

        if (!this.canTap || this.turns.Count == 0)
        {
            return;
        }

        SoundManager.Instance.PlaySE(SE.BattleDamage);

        var currentTurn = this.turns.Dequeue();
        this.player.UpdateRemainingHp(currentTurn.userHp);
        this.enemy.UpdateRemainingHp(currentTurn.enemyHp);

        // Chains the next step; the chain stops once the queue is empty or canTap is false.
        StartCoroutine(GameUtility.WaitSeconds(this.goNextTurn, 1.0f));
    }

    /// <summary>
    /// 試合の全ての演出が終了した際のコールバック.<br/>
    /// スキップ表示を消して、次へ進む表示に切り替える.
    /// </summary>
    public void OnFinishAllAnimation()
    {
        this.tapToSkip.SetActive(false);
        this.tapToNext.SetActive(true);
        this.isFinished = true;
    }
}
