/*
 * Reply of randomreward/main, listing RewardItem entries; the prize shop and story battle replies
 * use the same type.
 */
using Donuts.Datas;
using Donuts.Network;

namespace NetworkModel
{
    /// <summary>
    /// ランダム報酬
    /// </summary>
    public class ResRandomRewardMain : BaseResponse
    {
        // APIのURL定義
        public static string ApiName = "randomreward/main";

        [JsonField]
        public RewardItem[] rewardList { get; private set; }
    }
}
