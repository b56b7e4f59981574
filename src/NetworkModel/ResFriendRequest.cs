/*
 * Response after acting on a friend request, returning the updated request list as
 * RequestForFriendRequest entries.
 */
namespace NetworkModel
{
    using Donuts;
    using Donuts.Datas;
    using Donuts.Network;

    /// <summary> フレンド申請許可 </summary>
    public class ResFriendRequest : BaseResponse
    {
        public static string ApiName = "friend/request/result";
        /// <summary> 変更後のフレンド申請情報 </summary>
        [JsonField]
        public RequestForFriendRequest[] requestList { get; private set; }
    }
}
