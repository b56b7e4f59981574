/*
 * Replays the battle's turn list one turn at a time. Play shows the opening coney message and
 * starts playTurn, which builds a fresh TaskQueue for each turn: first the team-change check, then
 * the attacking battler plays the turn. The battler's completion callback calls playTurn again
 * with the same enumerator, so turns run strictly in order, and when the list runs out onFinish
 * ends the phase. destroyAnimations snaps both battlers to the final recorded state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Donuts.Common;
using Donuts.Models;
using UnityEngine;
using UnityEngine.UI;

public class BattleTurnPhase : BattlePhase
{
    [SerializeField]
    private SsSprite ssChangeTeam;

    private List<NetworkModel.Turn> turnList;

    public override void Initialize(TaskQueue queue)
    {
        turnList = manager.Battle.turn.ToList();
    }

    public override void Play()
    {
        var message = MessageManager.GetMessage(MessageID.BattleConeyTurnBegin);
        showConey(message);

        // Lets the player battler show coney messages through this phase's balloon.
        battlePlayer.ShowConey += showConey;

        var enumerator = turnList.GetEnumerator();
        playTurn(enumerator, onFinish);
    }

    private void playTurn(IEnumerator<NetworkModel.Turn> enumerator, Action callback)
    {
        var queue = new TaskQueue();

        if (enumerator.MoveNext())
        {
            var turn = enumerator.Current;

            // チーム交代のアニメーション
            queue.Enqueue(() =>
            {
                checkChangeTeam(queue, turn);
            });

            queue.Enqueue(() =>
            {
                // Attacker 1 is the player; any other value plays the turn on the enemy.
                var battler = turn.attacker == 1 ? battlePlayer : battleEnemy;
                battler.PlayTurn(turn, () =>
                {
                    playTurn(enumerator, callback);
                });
            });

            queue.Start();
        }
        else
        {
            callback();
        }
    }

    private void checkChangeTeam(TaskQueue queue, NetworkModel.Turn turn)
    {
        // Teams change on odd turns after the first: turns 3 and 5 play the change, while turns 1,
        // 2 and 4 go straight to the attack.
        var playChangeTeam = turn.turnNum != 1 && turn.turnNum % 2 != 0;
        if (playChangeTeam)
        {
            battlePlayer.ChangeTeam(turn);
            battleEnemy.ChangeTeam(turn);

            // チーム交代アニメーション終了処理
            ssChangeTeam.AnimationFinished += _ =>
            {
                // The queue waits for the change-team animation and moves on to the attack only
                // when it finishes.
                queue.Next();
            };
        }
        else
        {
            queue.Next();
        }
    }

    private void finalize()
    {
        // maxStep is the turnNum of the last turn in the list.
        var maxStep = turnList.LastOrDefault().turnNum;

        var lastPlayerTurn = turnList.LastOrDefault(t => t.attacker == 1);
        var lastEnemyTurn = turnList.LastOrDefault(t => t.attacker == 2);

        // 敵の最後の行動が存在する場合、プレイヤーのHPをその値で補正する
        if (lastEnemyTurn != null)
        {
            // The player's HP is set to the afterHp of the enemy's last attack. If the player
            // never attacked, the enemy's last turn is also passed as the reference turn.
            battlePlayer.ToLastState(lastEnemyTurn.afterHp, maxStep, lastPlayerTurn ?? lastEnemyTurn);
        }

        // CPUにも同様の処理
        if (lastPlayerTurn != null)
        {
            // Mirrors the player case: the enemy's HP comes from the player's last attack, and the
            // reference turn falls back to that same turn when the enemy never attacked.
            battleEnemy.ToLastState(lastPlayerTurn.afterHp, maxStep, lastEnemyTurn ?? lastPlayerTurn);
        }
    }

    protected override void destroyAnimations()
    {
        // 最後のステータスを合わせるための処理
        finalize();

        // キャラクターの行動を停止させる
        battlePlayer.AbortTurn();
        battleEnemy.AbortTurn();

        // アニメーションも全て止める
        ssConey.gameObject.SetActive(false);
        coneyText.gameObject.SetActive(false);

        gameObject.SetActive(false);
    }
}
