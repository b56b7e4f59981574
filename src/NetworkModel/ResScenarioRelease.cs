/*
 * Reply of scenario/release after a scenario is unlocked: the updated record of the item spent and
 * a player status that holds only friend points. Both are single objects, not arrays.
 */
using Donuts.Datas;
using Donuts.Network;

namespace NetworkModel
{
    /// <summary>
    /// シナリオ解除
    /// </summary>
    public class ResScenarioRelease : BaseResponse
    {
        [JsonField]
        public UserItem userItem { get; private set; }                // 使用したアイテム情報

        [JsonField]
        public UserStatusForScenarioRelease userStatus { get; private set; }// プレイヤー情報

        // APIのURL定義
        public static string ApiName = "scenario/release";
    }

    /// <summary>
    /// シナリオ解除：結果（プレイヤー情報）
    /// </summary>
    public class UserStatusForScenarioRelease
    {
        [JsonField]
        public long friendPoint { get; private set; }        // フレンドポイント
    }
}
