/*
 * Shows cut-ins one pair at a time, each pairing the player's card and the rival's card at the
 * same list position. Play registers one set of frame events on every cut-in sprite and then
 * starts the first. Each sprite's last event hides the card names and calls nextAnime, which fills
 * the next sprite's textures and name texts from both battlers' card lists and replays it. The
 * shared currentIndex moves the chain along. Once it passes the last sprite or meets a null one,
 * the phase reports onNext and onFinish together.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 対戦するユニット表示演出を統括.
/// </summary>
public class PerforMatchBattleCutInPhase : PerforMatchBattlePhase
{
    #region Enumerations / Constants / Fields

    /// <summary>
    /// アニメーションを呼び出すタイミング.
    /// </summary>
    private enum EventFrame
    {
        /// <summary>チーム補正の演出を呼び出す.</summary>
        TeamTypeEffectShow = 1,

        /// <summary>カード名の表示.</summary>
        CardNameShow = 5,

        /// <summary>カードパラメータの表示.</summary>
        CardParameterShow = 10,

        /// <summary>個性補正の演出を呼び出す.</summary>
        PersonalTypeEffectShow = 45,

        /// <summary>効果音を鳴らす.</summary>
        SEPlayFrame = 92,

        /// <summary>演出を隠す.</summary>
        EffectHide = 95,

        /// <summary>次のフェイズの開始処理を呼び出す.</summary>
        NextPhase = 110,
    }

    /// <summary>アニメーションSS：「ユニットカットイン」.</summary>
    [SerializeField]
    List<SsSprite> ssCutins;

    /// <summary>演出の再生中のインデックス.</summary>
    private int currentIndex;

    /// <summary>プレイヤーのカードステータス：「カード名」.</summary>
    [SerializeField]
    private Text playerCardName;

    /// <summary>対戦相手のカードステータス：「カード名」.</summary>
    [SerializeField]
    private Text rivalCardName;
    #endregion

    #region Public Methods

    /// <summary>
    /// 初期化メソッド.
    /// </summary>
    /// <param name="queue">演出用キュー.</param>
    public override void Initialize(TaskQueue queue)
    {
        // Reset so that each run of Play starts from the first cut-in pair.
        this.currentIndex = 0;
    }

    /// <summary>
    /// 演出の再生メソッド.
    /// </summary>
    public override void Play()
    {
        // Events are added once per sprite up front. They read the shared currentIndex when they
        // fire, not a value captured here, so one set of handlers serves every pair.
        for (int i = 0; i < this.ssCutins.Count; i++)
        {
            var cutin = this.ssCutins[i];
            cutin.AddFrameEvent((int)EventFrame.TeamTypeEffectShow, () =>
            {
                // nextAnime has already incremented currentIndex, so it is the shown pair's place
                // number, which counts from 1.
                this.manager
                    .BattlePlayer
                    .SetCutinPhaseEffect(this.currentIndex, PerforMatchBattler.TeamBattleTypeEffect.Team, true);
                this.manager
                    .BattleRival
                    .SetCutinPhaseEffect(this.currentIndex, PerforMatchBattler.TeamBattleTypeEffect.Team, false);
            });

            cutin.AddFrameEvent((int)EventFrame.CardNameShow, () =>
            {
                this.playerCardName.gameObject.SetActive(true);
                this.rivalCardName.gameObject.SetActive(true);
            });

            // Unlike the team and advantage effects, the parameter effect passes false for the
            // player side as well as the rival side.
            cutin.AddFrameEvent((int)EventFrame.CardParameterShow, () =>
            {
                this.manager
                    .BattlePlayer
                    .SetCutinPhaseEffect(this.currentIndex, PerforMatchBattler.TeamBattleTypeEffect.Param, false);
                this.manager
                    .BattleRival
                    .SetCutinPhaseEffect(this.currentIndex, PerforMatchBattler.TeamBattleTypeEffect.Param, false);
            });

            cutin.AddFrameEvent((int)EventFrame.PersonalTypeEffectShow, () =>
            {
                this.manager
                    .BattlePlayer
                    .SetCutinPhaseEffect(this.currentIndex, PerforMatchBattler.TeamBattleTypeEffect.Advantage, true);
                this.manager
                    .BattleRival
                    .SetCutinPhaseEffect(this.currentIndex, PerforMatchBattler.TeamBattleTypeEffect.Advantage, false);
            });

            cutin.AddFrameEvent((int)EventFrame.SEPlayFrame, () =>
            {
                SoundManager.Instance.PlaySE(SE.BattleShowCombo);
            });

            cutin.AddFrameEvent((int)EventFrame.EffectHide, () =>
            {
                this.manager.BattlePlayer.HideCutinPhaseEffect();
                this.manager.BattleRival.HideCutinPhaseEffect();
            });

            // Frame 110 ends this pair. The names are hidden before nextAnime, so they stay off
            // during the following sprite's first frames until its frame-5 event turns them on
            // again.
            cutin.AddFrameEvent((int)EventFrame.NextPhase, () =>
            {
                this.playerCardName.gameObject.SetActive(false);
                this.rivalCardName.gameObject.SetActive(false);
                this.nextAnime();
            });
        }

        // Starts the chain with currentIndex 0; each later pair is started by the previous
        // sprite's frame-110 event.
        this.nextAnime();
    }

    /// <summary>
    /// 次のアニメーションに切り替えて再生する.
    /// </summary>
    private void nextAnime()
    {
        // Ends the phase when every sprite has played or the next entry is null. For example, with
        // three sprites, after the third pair currentIndex is 3, and this branch calls onNext and
        // then onFinish.
        if (this.currentIndex >= this.ssCutins.Count || this.ssCutins[currentIndex] == null)
        {
            this.onNext();
            this.onFinish();
            return;
        }

        var cutin = this.ssCutins[currentIndex];
        cutin.gameObject.SetActive(true);
        // Both card lists are read at currentIndex, so each must hold at least as many cards as
        // there are cut-ins played.
        var playerCard = this.manager.BattlePlayer.CardList[this.currentIndex];
        // Texture names ending in L take the player's card and battler frames; the matching R
        // names below take the rival side.
        cutin.SetTextureAtName("cutin_chara_L1", playerCard.StandUpIllust);
        cutin.SetTextureAtName("chara_BGname_L", playerCard.NameTexture);
        cutin.SetTextureAtName("frame_cardname_L", playerCard.NameFrame);
        cutin.SetTextureAtName("BG_type_L", this.manager.BattlePlayer.bg_type_L);
        cutin.SetTextureAtName("frame_cardstatus_L", this.manager.BattlePlayer.status_frame);

        this.playerCardName.text = playerCard.Name;

        var rivalCard = this.manager.BattleRival.CardList[this.currentIndex];
        cutin.SetTextureAtName("cutin_chara_R1", rivalCard.StandUpIllust);
        cutin.SetTextureAtName("chara_BGname_R", rivalCard.NameTexture);
        cutin.SetTextureAtName("frame_cardname_R", rivalCard.NameFrame);
        cutin.SetTextureAtName("BG_type_R", this.manager.BattleRival.bg_type_L);
        cutin.SetTextureAtName("frame_cardstatus_R", this.manager.BattleRival.status_frame);

        this.rivalCardName.text = rivalCard.Name;
        GameUtility.Replay(cutin);

        // Incremented after the sprite starts, so the next call reads the following pair.
        this.currentIndex++;
    }

    /// <summary>
    /// ゲームオブジェクトを破棄する.
    /// </summary>
    protected override void destroyAnimations()
    {
        base.destroyAnimations();
        Destroy(this.gameObject);
    }
    #endregion
}
