/*
 * Runs the pre-battle countdown. Initialize reads both units from the battle data, shifts the HP
 * bars and queues the two type-icon loads. Play then shows the background, line, effects, HP bars
 * with their icons, the character sprites and the countdown animation. Awake repeats the HP bar
 * and character setup using the player and enemy fields that Initialize assigns. When the
 * countdown animation ends, onFinish runs destroyAnimations, which hides the countdown, parks the
 * background and line on their last frames and skips the HP animation.
 */
using System.Linq;
using Donuts.Common;
using Donuts.Models;
using UnityEngine;
using UnityEngine.UI;

public class BattleCountdownPhase : BattlePhase
{
    /// <summary>
    /// Index of the HP bar part that receives the type icon texture.
    /// </summary>
    private enum SsSpriteIndex
    {
        HpBarIcon = 4
    }

    /// <summary>
    /// Animation frames used as hooks: character sprites pause at CharaAppearEnd, and Initialize
    /// parks the background on SplitBackground.
    /// </summary>
    private enum EventFrame
    {
        CharaAppearEnd = 13,

        SplitBackground = 175
    }

    [SerializeField]
    private SsSprite ssCountdown;

    [SerializeField]
    private SsSprite ssLine;

    [SerializeField]
    private System.Collections.Generic.List<SsSprite> ssEffect;

    [SerializeField]
    private System.Collections.Generic.List<SsSprite> ssHpBar;

    [SerializeField]
    private System.Collections.Generic.List<SsSprite> ssCharaList;

    [SerializeField]
    private SsSprite ssBackground;

    [SerializeField]
    private Transform[] canvasHpBars;

    private NetworkModel.Unit player;

    private NetworkModel.Unit enemy;

    private Texture2D playerTypeIcon;

    private Texture2D enemyTypeIcon;

    protected override void Awake()
    {
        base.Awake();

        ssLine.gameObject.SetActive(true);

        // HPバー
        ssHpBar.ForEach(ss => ss.gameObject.SetActive(true));
        ssHpBar[0].SetTextureAtIndex((int)SsSpriteIndex.HpBarIcon, playerTypeIcon, false); // HPバーのアイコン
        ssHpBar[1].SetTextureAtIndex((int)SsSpriteIndex.HpBarIcon, enemyTypeIcon, false); // HPバーのアイコン

        ssCharaList.ForEach(ss => ss.gameObject.SetActive(true));
        // Pausing each character sprite at the appear-end frame holds it there instead of letting
        // it play on.
        ssCharaList.ForEach(ss => ss.AddFrameEvent((int)EventFrame.CharaAppearEnd, ss.Pause));

        battlePlayer.SetCountdownCharaTexture(player.teamList[0].cardList);
        battleEnemy.SetCountdownCharaTexture(enemy.teamList[0].cardList);

        battlePlayer.SetupHpBar(player.baseHp, -1);
        // Attacker 1 marks a player turn. The enemy bar starts at that turn's beforeHp, or at
        // enemy.baseHp when the player never attacks.
        var enemyFirstTurn = manager.Battle.turn.FirstOrDefault(t => t.attacker == 1);
        battleEnemy.SetupHpBar(enemy.baseHp, enemyFirstTurn == null ? enemy.baseHp : enemyFirstTurn.beforeHp);
    }

    /// <summary>
    ///     カントダウンが始まる前の初期化
    ///     画面上はまだ何も表示されていない
    /// </summary>
    /// <param name="queue">Queue.</param>
    public override void Initialize(TaskQueue queue)
    {
        player = manager.Battle.playerUnit;
        enemy = manager.Battle.enemyUnit;

        // Holds the background on the split frame until Play starts it.
        ssBackground.AnimFrame = (int)EventFrame.SplitBackground;

        // スプライトが左右にずれるのを防ぐために補正値を加算
        var adjust = ScreenManager.GetSsPositionX();
        // The player's sprite bar and canvas bar both move by +adjust and the enemy's by -adjust,
        // so each pair stays aligned while the two sides shift in mirrored directions.
        ssHpBar[0].transform.AddPositionX(adjust);
        canvasHpBars[0].AddPositionX(adjust);
        ssHpBar[1].transform.AddPositionX(-adjust);
        canvasHpBars[1].AddPositionX(-adjust);

        // The icon fields are only filled when these queued loads call back, and Play reads them,
        // so Play expects the queue to have completed.
        queue.EnqueueLoadTexture(player.GetTypeImageFileName(), t => playerTypeIcon = t);
        queue.EnqueueLoadTexture(enemy.GetTypeImageFileName(), t => enemyTypeIcon = t);
    }

    /// <summary>
    ///     カントダウンのアニメーションを開始する
    ///     オブジェクトを表示して必要な背景などを表示する
    /// </summary>
    public override void Play()
    {
        ssBackground.Play();
        ssLine.gameObject.SetActive(true);

        // 全ての付随する画像を表示
        ssEffect.ForEach(ss => ss.gameObject.SetActive(true));

        // HPバー
        ssHpBar.ForEach(ss => ss.gameObject.SetActive(true));
        ssHpBar[0].SetTextureAtIndex((int)SsSpriteIndex.HpBarIcon, playerTypeIcon, false); // HPバーのアイコン
        ssHpBar[1].SetTextureAtIndex((int)SsSpriteIndex.HpBarIcon, enemyTypeIcon, false); // HPバーのアイコン

        ssCharaList.ForEach(ss => ss.gameObject.SetActive(true));
        ssCharaList.ForEach(ss => ss.AddFrameEvent((int)EventFrame.CharaAppearEnd, ss.Pause));

        // バトルのキャラクターパーツのテクスチャ
        battlePlayer.SetCountdownCharaTexture(player.teamList[0].cardList);
        battleEnemy.SetCountdownCharaTexture(enemy.teamList[0].cardList);

        // カウントダウンの画像
        ssCountdown.gameObject.SetActive(true);
        // The end of the countdown animation finishes the phase; onFinish then runs
        // destroyAnimations and Finish at most once.
        ssCountdown.AnimationFinished += _ =>
        {
            onFinish();
        };

        // SE
        SoundManager.Instance.PlaySE(SE.BattleCountDown, false, 0f);
    }

    protected override void destroyAnimations()
    {
        ssCountdown.gameObject.SetActive(false);

        // Jumping to the end frames leaves the background and line in their final pose whether the
        // phase ends normally or is cut short.
        ssBackground.AnimFrame = ssBackground.EndFrame;
        ssLine.AnimFrame = ssLine.EndFrame;

        battlePlayer.SkipHpAnimation();
        battleEnemy.SkipHpAnimation();

        gameObject.SetActive(false);
    }
}
