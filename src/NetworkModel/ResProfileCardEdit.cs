/*
 * Reply of player/card/result, carrying on top of BaseResponse only the profile card ID in effect
 * after the change.
 */
using Donuts.Datas;
using Donuts.Network;

namespace NetworkModel
{
    /// <summary>
    /// プロフィールカード情報変更
    /// </summary>
    public class ResProfileCardEdit : BaseResponse
    {
        [JsonField]
        public long newProfileCardId { get; private set; }   // 変更後プロフィールカードID

        // APIのURL定義
        public static string ApiName = "player/card/result";
    }
}
