/*
 * Carries the reply of produce/item/result: the potential added on top of the prior amount, one
 * flag for a skill change and one for a skill gain, and the updated UserCardPotential and used
 * UserItem. Nothing here computes anything; every value is a read-only JsonField property.
 */
using Donuts.Network;
using Donuts.Datas;

namespace NetworkModel
{
    /// <summary>
    /// アイテム強化：完了
    /// </summary>
    public class ResItemProduceResult : BaseResponse
    {
        [JsonField]
        public long addPotential { get; private set; }            // プラスにされる潜在
        [JsonField]
        public long beforePotential { get; private set; }         // 変更前の潜在
        [JsonField]
        public bool changeType { get; private set; }              // スキルが変更されたかどうか
        [JsonField]
        public bool getSkill { get; private set; }                // スキルを獲得したかどうか
        [JsonField]
        public UserCardPotential userCardPotential { get; private set; }    // 強化を受けたカード（強化された後の）
        [JsonField]
        public UserItem userItem { get; private set; }            // プレイヤーの使用したアイテム情報

        // APIのURL定義
        public static string ApiName = "produce/item/result";
    }

}
