/*
 * Reply of produce/sales/result after cards are sold: a UserStatusForSellResult with the new
 * money, card count and seventh points. The reply carries no card list, only these totals.
 */
using Donuts.Network;
using Donuts.Datas;

namespace NetworkModel
{
    /// <summary>
    /// カード売却：選択結果
    /// </summary>
    public class ResSellResult : BaseResponse
    {
        [JsonField]
        public UserStatusForSellResult userStatus { get; private set; }     // プレイヤーの情報

        // APIのURL定義
        public static string ApiName = "produce/sales/result";
    }

    /// <summary>
    /// カード売却結果（プレイヤー情報）
    /// </summary>
    public class UserStatusForSellResult
    {
        [JsonField]
        public long money { get; private set; }        // お金
        [JsonField]
        public long cardNum { get; private set; }      // カード所持数
        [JsonField]
        public long seventhPoint { get; private set; }  // 7thポイント
    }
}
