/*
 * Response for the friend list screen, with three lists of the same Friend shape: current friends,
 * requests and notices. Each Friend carries the user's id, name, level, profile card, last login
 * time, comment and a friend request id.
 */
namespace NetworkModel
{
    using Donuts;
    using Donuts.Datas;
    using Donuts.Network;

    public class ResFriend : BaseResponse
    {
        public static string ApiName = "friend/list";
        [JsonField]
        public Friend[] friendList { get; private set; }
        [JsonField]
        public Friend[] requestList { get; private set; }
        [JsonField]
        public Friend[] noticeList { get; private set; }
    }
    public class Friend
    {
        [JsonField]
        public long userId { get; private set; }
        [JsonField]
        public string userName { get; private set; }
        [JsonField]
        public long level { get; private set; }
        [JsonField]
        public long profileCardId { get; private set; }
        [JsonField]
        public long lastLoginTime { get; private set; }
        [JsonField]
        public string comment { get; private set; }
        [JsonField]
        public long friendRequestId { get; private set; }
    }
}
