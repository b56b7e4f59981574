/*
 * Describes the reply of the produce/group/result endpoint after a card lesson. The root type
 * derives from BaseResponse and nests three objects: a LevelUp record for the trained card, the
 * updated UserCard, and a trimmed UserStatusForGroupLessonResult. That status holds only money,
 * card count and seventh points. Every data property carries JsonField and a private setter, so
 * callers can read values but cannot change them.
 */
using Donuts.Network;
using Donuts.Datas;

namespace NetworkModel
{
    /// <summary>
    /// カード強化：完了
    /// </summary>
    public class ResGroupLessonResult : BaseResponse
    {
        [JsonField]
        public LevelUp levelUp { get; private set; }                // アップレベル
        [JsonField]
        public UserCard userCard { get; private set; }              // プレイヤーのカード情報
        [JsonField]
        public UserStatusForGroupLessonResult userStatus { get; private set; }      // プレイヤーの情報

        // APIのURL定義
        public static string ApiName = "produce/group/result";
    }
    /// <summary>
    /// カード強化：カード育成レッスン（集中）の結果（プレイヤー情報）
    /// </summary>
    public class UserStatusForGroupLessonResult
    {
        [JsonField]
        public long money { get; private set; }        // お金
        [JsonField]
        public long cardNum { get; private set; }      // カード所持数
        [JsonField]
        public long seventhPoint { get; private set; }  // プレイヤーの所持7thポイント
    }

    /// <summary>
    /// カード強化：使用したカードがアップレベルした時の情報
    /// </summary>
    public class LevelUp
    {

        /// <summary>
        /// Each stat comes as a before value and an added amount, not as an after value. Going by
        /// the paired fields, beforeLevel 10 with upLevel 2 means level 12 afterwards, and beforeHp
        /// 300 with addHp 25 means 325.
        /// </summary>
        [JsonField]
        public long upLevel { get; private set; }      // 上がったレベル
        [JsonField]
        public long beforeLevel { get; private set; }  // 変更前のレベル

        [JsonField]
        public long addExp { get; private set; }       // 上昇した経験値
        [JsonField]
        public long beforeExp { get; private set; }    // 変更前の経験値

        [JsonField]
        public long addHp { get; private set; }        // 上昇したHP
        [JsonField]
        public long beforeHp { get; private set; }     // 変更前のHP

        [JsonField]
        public long addAtk { get; private set; }       // 上昇したアタック
        [JsonField]
        public long beforeAtk { get; private set; }    // 変更前のアタック
    }

}
