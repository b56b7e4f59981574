/*
 * Models the story/result reply: a scenario ID to play at the end and a Battle record. The Battle
 * holds both units, combo and type effect data, a turn-by-turn log and a Result. Result bundles
 * win or loss, RewardItem rewards, a level-up flag and a UserStatusForResult. UserStatusForResult
 * is the one type here with behaviour: Apply merges its values with the player's shared UserStatus
 * through Copier. Turn entries carry SkillEffect and SkillActivated lists; SkillActivated adds
 * effect and effectVolume to the same three keys.
 */
using Donuts.Datas;
using Donuts.Network;

namespace NetworkModel
{
    /// <summary>
    /// ストーリーバトル：バトル結果
    /// </summary>
    public class ResStoryBossBattleResult : BaseResponse, IResBattleResult
    {
        [JsonField]
        public long scenarioId { get; private set; }            // 終了時演出シナリオID
        [JsonField]
        public Battle battle { get; private set; }              // バトル情報

        // APIのURL定義
        public static string ApiName = "story/result";
    }

    /// <summary>
    /// バトル情報
    /// </summary>
    public class Battle
    {
        [JsonField]
        public string bossName { get; private set; }
        [JsonField]
        public Unit playerUnit { get; private set; }          // プレイヤーユニット情報          
        [JsonField]
        public Unit enemyUnit { get; private set; }           // エネミーユニット情報
        [JsonField]
        public ComboList combo { get; private set; }          // コンボ情報
        [JsonField]
        public CardTypeEffect cardTypeEffect { get; private set; }  // カード属性効果
        /// <summary>
        /// Turns come as an array in the order the response lists them. Each turn names the
        /// attacker, its team and the damage dealt.
        /// </summary>
        [JsonField]
        public Turn[] turn { get; private set; }              // ターン
        [JsonField]
        public Result result { get; private set; }            // リザルト
    }

    /// <summary>
    /// リザルト情報
    /// </summary>
    public class Result
    {
        [JsonField]
        public long winOrLose { get; private set; }          // 勝敗判定
        [JsonField]
        public RewardItem[] rewardItemList { get; private set; }          // プレイヤーに渡される新アイテム
        [JsonField]
        public Reward reward { get; private set; }              // 報酬情報
        [JsonField]
        public bool levelUpFlg { get; private set; }              // レベルアップ判定
        [JsonField]
        public UserStatusForResult userStatus { get; private set; }              // 変更後プレイヤー情報
        [JsonField]
        public bool trapFlg { get; private set; }              // トラップ発動フラグ
        [JsonField]
        public long targetCollectItemId { get; private set; }  //  収集対象アイテムID
        /// <summary>
        /// A single RewardItem rather than a list, sent alongside targetCollectItemId for the item
        /// being collected.
        /// </summary>
        [JsonField]
        public RewardItem collectionCompReward { get; private set; }
    }


    /// <summary>
    /// ユーザー情報
    /// </summary>
    public class UserStatusForResult
    {
            [JsonField]
            public long level { get; private set; }           // Lv
            [JsonField]
            public long charisma { get; private set; }           // 歌唱力(消費BP)
            [JsonField]
            public long maxCharisma { get; private set; }          // 最大歌唱力(消費BP数)
            [JsonField]
            public long charismaRecoveryTime { get; private set; } // 歌唱力(消費BP)回復時間
            [JsonField]
            public long maxFriendNum { get; private set; }   // 最大フレンドの数
            [JsonField]
            public long exp { get; private set; }          // 現在の経験値
            [JsonField]
            public long money { get; private set; }          // お金
            [JsonField]
            public long winNum { get; private set; }          // 勝利数
            [JsonField]
            public long loseNum { get; private set; }          // 敗北数

        /// <summary>
        /// Merges this reply's values with Player's shared UserStatus. It needs the Player
        /// singleton and its UserStatus to exist. When the reply has zero wins and zero losses, a
        /// null UserStatus fails on the first read.
        /// </summary>
        public  void  Apply()
        {
            // Fetched before the check because its counts may be needed as fallback values.
            UserStatus origin = Donuts.Common.SingletonBase<Player>.Instance.UserStatus;
            // Zero wins together with zero losses is read as counts missing from the reply. If the
            // reply says 0 and 0 and the player has 12 wins and 5 losses, this object becomes 12
            // and 5. A reply of 0 and 3 is kept as is, since only one count is zero. A true record
            // of no wins and no losses takes the same path and keeps the player's values.
            if (winNum == 0 && loseNum == 0)
            {
                winNum = origin.winNum;
                loseNum = origin.loseNum;
            }
            
            // Runs after the fallback, so the copy sees the carried-over counts rather than the
            // zeros; swapping the two steps would let the zeros reach the copy.
            Copier.CopyProperty(this, origin);
        }
    }

    /// <summary>
    /// ストーリー進行ストーリーバトルリザルト：アイテム情報
    /// </summary>
    public class RewardItem
    {
        [JsonField]
        public long rewardType { get; private set; }      // アイテムタイプ
        [JsonField]
        public long rewardId { get; private set; }          // アイテムID
        [JsonField]
        public long rewardNum { get; private set; }         // アイテム数
        [JsonField]
        public bool isSell { get; private set; }         // 売却の有無
    }

    /// <summary>
    /// ターン情報
    /// </summary>
    public class Turn
    {
        [JsonField]
        public long turnNum { get; private set; }            // ターン数
        [JsonField]
        public SkillEffect[] skillEffectList { get; private set; }    // スキル効果
        [JsonField]
        public SkillActivated[] skillActivatedList { get; private set; }   // 発動したスキル
        [JsonField]
        public long attacker { get; private set; }           // アタック主
        [JsonField]
        public long team { get; private set; }               // チーム
        /// <summary>
        /// One value per hit of this attack. totalDamage is sent separately and is not recomputed
        /// from this array here. beforeHp and afterHp give the HP around this turn.
        /// </summary>
        [JsonField]
        public long[] damage { get; private set; }           // アタック時にかけられたダメージ
        [JsonField]
        public long totalDamage { get; private set; }        // Totalダメージ
        [JsonField]
        public long beforeHp { get; private set; }           // 自分の変更前のHP
        [JsonField]
        public long afterHp { get; private set; }            // 自分の変更後のHP
    }

    /// <summary>
    /// 発動したスキル
    /// </summary>
    public class SkillActivated
    {
        /// <summary>
        /// Has the same three keys as SkillEffect, plus the effect and its volume.
        /// </summary>
        [JsonField]
        public long skillType { get; private set; }    // スキル種類
        [JsonField]
        public long skillId { get; private set; }      // スキルID
        [JsonField]
        public long position { get; private set; }      // ポジション
        [JsonField]
        public long effect { get; private set; }       // 効果
        [JsonField]
        public long effectVolume { get; private set; } // 効果量
    }

    /// <summary>
    /// スキル効果
    /// </summary>
    public class SkillEffect
    {
        [JsonField]
        public long skillType { get; private set; }     // スキル種類
        [JsonField]
        public long skillId { get; private set; }       // スキルID
        [JsonField]
        public long position { get; private set; }      // ポジション
    }
}
