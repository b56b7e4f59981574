/*
 * Fills one side's panel on the PvP score page, with type choosing the player (Me) or the rival
 * (Enemy). Me reads userEventResult, takes the name and unit from the player, and queues a win or
 * lose sound; Enemy reads rivalEventResult and the session rival info, and flips the result. Both
 * then queue the leader's standing illustration on the shared TaskQueue and fill score, tension,
 * attack and full combo from the chosen result. Rivals that are not users show placeholders
 * instead of the combo, ranking, star and item numbers.
 */
using System;
using System.Linq;
using Donuts;
using NetworkModel;
using UnityEngine;
using UnityEngine.UI;
using Donuts.Tutorial;

public class PvpResultPanel : MonoBehaviour {

    public enum Type {
        Me = 0,
        Enemy = 1,
    }

    /// <summary>
    /// ライブ時に表示するキャラ
    /// </summary>
    [SerializeField]
    RawImage chara;

    /// <summary>
    /// 自分自身か敵かの種類
    /// </summary> 
    [SerializeField]
    Type type;

    /// <summary>
    /// 枠を表示するコンポーネント
    /// </summary>
    [SerializeField]
    Image panel;

    /// <summary>
    /// レア枠の時に変更する画像
    /// </summary>
    [SerializeField]
    Sprite rarePanelSprite;

    /// <summary>
    /// 勝敗
    /// </summary>
    [SerializeField]
    PvpResultMark result;

    /// <summary>
    /// 効果音を出すアニメーションの読み込み用
    /// </summary>
    [SerializeField]
    FrameTween tweenForSE;

    /// <summary>
    /// レアリティのアイコンを表示するコンポーネント
    /// </summary>
    [SerializeField]
    CardIcon icon;

    [SerializeField]
    Text userName;

    [SerializeField]
    Text unitName;
    
    [SerializeField]
    ImageString score;
    
    [SerializeField]
    ImageString combo;
    
    [SerializeField]
    ImageString voltage;
    
    [SerializeField]
    ImageString ranking;
    
    [SerializeField]
    ImageString useStar;
    
    [SerializeField]
    ImageString useItem;
    
    [SerializeField]
    ImageString tension;
    
    [SerializeField]
    ImageString atk;

    /// <summary>
    /// FullComboなら点灯する
    /// </summary>
    [SerializeField]
    Image fullCombo;

    /// <summary>
    /// 表示する結果に値を渡し、初期化する
    /// </summary>
    public void Initialize(TaskQueue task, PvpResultManager.Data data)
    {
        var matchResult = data.MatchResult;
        bool rare = false;

        //UIに表示する値の一覧の初期化
        score.Initialize(ImageString.Type.PvpResultPink);
        var intellisense = new ImageString[] {
            combo, voltage, ranking, useStar, useItem
        };
        var unitKey = new ImageString[] {
            tension, atk
        };

        foreach (var v in intellisense) {
            v.Initialize(ImageString.Type.LiveStageScore30);
        }
        foreach (var k in unitKey) {
            k.Initialize(ImageString.Type.LiveStageUnit);
        }

        CardMaster master;
        EventResult res;

        if (type == Type.Me) {
            res = data.Result.userEventResult;
            // rating and eventRanking are read through UserEventResult, the player's own result
            // type.
            var self = res as UserEventResult;
            master = CardMaster.GetByPK(data.Leader.cardId);
            res = data.Result.userEventResult;

            userName.text = Player.Instance.UserStatus.userName;
            unitName.text = Player.Instance.GetSession<UserUnit>(SessionKey.LiveStageUnit).unitName;
            voltage.SetText(self.rating);
            ranking.SetText(self.eventRanking);

            //勝敗に応じたSEを鳴らす
            if (matchResult != MatchResult.Draw) {
                // The sound waits for the tween to finish; a draw plays none.
                tweenForSE.OnShowFinish.AddListener(() => 
                {
                    SoundManager.Instance.PlaySE(matchResult == MatchResult.Win ? SE.BattleWin : SE.BattleLose);
                });
            }

        }
        else {
            RivalType rivalType = (RivalType)data.RivalInfo.rivalType;
            // Any rival type other than User, including RareBoss, counts as rare.
            rare = !(rivalType == RivalType.User);
            master = CardMaster.GetByPK(data.RivalInfo.unitLeaderCardId);
            res = data.Result.rivalEventResult;
            userName.text = data.RivalInfo.UserName;
            unitName.text = data.RivalInfo.unitName;


            if (!rare) {
                voltage.SetText(data.RivalInfo.rating);
                ranking.SetText(data.RivalInfo.eventRanking);
            }
            else {
                voltage.SetText(data.RivalInfo.rating);
                // Only RareBoss changes the frame; other rare types keep the normal one.
                if (rivalType == RivalType.RareBoss) {
                    panel.sprite = rarePanelSprite;
                }

            }

            //対戦相手側は勝敗を反転して表示する
            if(matchResult == MatchResult.Win){
                matchResult = MatchResult.Lose;
            }
            else if(matchResult == MatchResult.Lose){
                matchResult = MatchResult.Win;
            }
        }

        // The texture arrives later through the queue; the other fields are set right away.
        task.EnqueueLoadTexture(master.GetStandUpIllustFileName(), (tex) => {
            chara.texture = tex;
        });
        icon.SetData(master);
        result.SetData(matchResult);
        score.SetText(res.pvpScore);
        tension.SetText(res.unitTension);
        atk.SetText(res.unitAtkWeightedSum);

        // For rare rivals no numbers are written; instead, the Image on each of these objects is
        // turned on.
        if (rare) {
            var target = new ImageString[] {
                combo, ranking, useStar, useItem
            };
            foreach (var t in target) {
                t.GetComponent<Image>().enabled = true;
            }
        }
        else {
            combo.SetText(res.maxCombo);
            useStar.SetText(res.useNumEventStar);
            // Sums every recovery item entry, e.g. 2 full and 1 mini give 3.
            useItem.SetText(res.eventItemInfo.Select(i => i.numRecoveryItem).Sum());
        }
        
        //FullComboなら点灯する
        if (res.isFullCombo) fullCombo.enabled = true;
    }
}
