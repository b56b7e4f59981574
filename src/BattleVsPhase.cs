/*
 * Plays the versus intro. Initialize adds type-bonus HP to both battlers and queues both type-icon
 * loads. Play puts the icons into the versus sprite, fills both names, and hooks name, coney and
 * pause behaviour onto animation frames before starting it. The end of the versus animation calls
 * onFinish, whose destroyAnimations hides every sprite used and strips the character sprites'
 * frame events.
 */
using System.Collections.Generic;
using Donuts.Common;
using UnityEngine;
using UnityEngine.UI;

public class BattleVsPhase : BattlePhase
{
    private enum SsSpriteIndex
    {
        PlayerName = 6,

        EnemyName = 9
    }

    /// <summary>
    /// Frame hooks: names appear at 90 and vanish at 169, the bonus coney appears at 107, and
    /// character sprites pause at 101.
    /// </summary>
    private enum EventFrame
    {
        ShowName = 90,

        HideName = 169,

        ConeyAppear = 107,

        CharaStay = 101
    }

    [SerializeField]
    private SsSprite ssVs;

    [SerializeField]
    private System.Collections.Generic.List<SsSprite> ssCharaList;

    [SerializeField]
    private SsSprite ssMatchType;

    [SerializeField]
    private SsSprite ssAdvantageType;

    [SerializeField]
    private Text playerName;

    [SerializeField]
    private Text enemyName;

    private Texture2D playerTypeIcon;

    private Texture2D enemyTypeIcon;

    /// <summary>
    /// Image positions inside the versus sprite that receive the player and enemy type icons.
    /// </summary>
    private readonly SsIndices PlayerTypeIconIndex = new SsIndices(6, 5);

    private readonly SsIndices EnemyTypeIconIndex = new SsIndices(7, 5);

    private void Awake()
    {
        // This Awake is a separate private method, so base.Awake is called explicitly to register
        // the coney text events.
        base.Awake();

        battlePlayer.SetVsCharaTexture(manager.Battle.playerUnit.teamList);
        battleEnemy.SetVsCharaTexture(manager.Battle.enemyUnit.teamList);
    }

    public override void Initialize(TaskQueue queue)
    {
        battlePlayer.AddBonusEffectHp(manager.Battle.cardTypeEffect.playerTypeEffectList);
        battleEnemy.AddBonusEffectHp(manager.Battle.cardTypeEffect.enemyTypeEffectList);

        queue.EnqueueLoadTexture(
            manager.Battle.playerUnit.GetTypeImageFileName(),
            t => playerTypeIcon = t
        );
        queue.EnqueueLoadTexture(
            manager.Battle.enemyUnit.GetTypeImageFileName(),
            t => enemyTypeIcon = t
        );
    }

    public override void Play()
    {
        ssVs.gameObject.SetActive(true);
        ssVs.SetTextureOfImage(PlayerTypeIconIndex, playerTypeIcon);
        ssVs.SetTextureOfImage(EnemyTypeIconIndex, enemyTypeIcon);
        // Clearing the name image slots leaves the names to the playerName and enemyName Text
        // components, which show only between the ShowName and HideName frames.
        ssVs.SetTextureAtIndex((int)SsSpriteIndex.PlayerName, null, false);
        ssVs.SetTextureAtIndex((int)SsSpriteIndex.EnemyName, null, false);

        // プレイヤー名を設定
        playerName.text = Player.Instance.UserStatus.userName;

        // 敵の名前を設定
        enemyName.text = manager.Battle.bossName;

        // 相性に関するエフェクトを再生
        if (manager.Battle.cardTypeEffect.Any())
        {
            var message = MessageManager.GetMessage(MessageID.BattleConeyBonus);
            ssVs.AddFrameEvent((int)EventFrame.ConeyAppear, () =>
            {
                showConey(message);
            });
        }

        battlePlayer.ShowBonus(manager.Battle.cardTypeEffect.playerTypeEffectList);
        battleEnemy.ShowBonus(manager.Battle.cardTypeEffect.enemyTypeEffectList);

        ssVs.AddFrameEvent((int)EventFrame.ShowName, () =>
        {
            playerName.gameObject.SetActive(true);
            enemyName.gameObject.SetActive(true);
        });

        ssVs.AddFrameEvent((int)EventFrame.HideName, () =>
        {
            playerName.gameObject.SetActive(false);
            enemyName.gameObject.SetActive(false);
        });

        // Each character sprite holds at frame 101 until the phase is torn down.
        ssCharaList.ForEach(ss => ss.AddFrameEvent((int)EventFrame.CharaStay, ss.Pause));

        ssVs.AnimationFinished += _ => onFinish();

        ssVs.Play();
    }

    protected override void destroyAnimations()
    {
        ssVs.gameObject.SetActive(false);
        ssMatchType.gameObject.SetActive(false);
        ssAdvantageType.gameObject.SetActive(false);
        foreach (var ss in ssCharaList)
        {
            ss.gameObject.SetActive(false);
            // Removing the frame events drops the pause hooks added in Play from the character
            // sprites.
            ss.ClearFrameEvents();
        }

        gameObject.SetActive(false);
    }
}
