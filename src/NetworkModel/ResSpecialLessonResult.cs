/*
 * Reply of produce/special/result: the card after the special lesson, its potential record, and a
 * status with money and card count. Unlike the group lesson reply, its status has no seventh point
 * field and it has no LevelUp record.
 */
using Donuts.Network;
using Donuts.Datas;

namespace NetworkModel
{
    /// <summary>
    /// 特別支援：選択結果
    /// </summary>
    public class ResSpecialLessonResult : BaseResponse
    {
        [JsonField]
        public UserCard userCard { get; private set; }                        // プレイヤーのカード情報
        [JsonField]
        public UserCardPotential userCardPotential { get; private set; }      // プレイヤーのカードの潜在情報
        [JsonField]
        public UserStatusForSpecialLessonResult userStatus { get; private set; }      // プレイヤーの情報

        // APIのURL定義
        public static string ApiName = "produce/special/result";
    }

    /// <summary>
    /// 特別支援完了：結果（プレイヤー情報）
    /// </summary>
    public class UserStatusForSpecialLessonResult
    {
        [JsonField]
        public long money { get; private set; }        // お金
        [JsonField]
        public long cardNum { get; private set; }      // カード所持数
    }
}
