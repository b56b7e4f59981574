/*
 * Response after removing a friend, returning the changed user status in the
 * UserStatusForPointChange shape.
 */
namespace NetworkModel
{
    using Donuts;
    using Donuts.Datas;
    using Donuts.Network;

    /// <summary> フレンド解除 </summary>
    public class ResFriendRelease : BaseResponse
    {
        public static string ApiName = "friend/release";
        /// <summary> 変更のあったユーザ情報群 </summary>
        [JsonField]
        public UserStatusForPointChange userStatus { get; private set; }
    }
}
