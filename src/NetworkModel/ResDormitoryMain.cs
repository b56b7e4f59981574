/*
 * Response for one dormitory screen: its name, its capacity and its cards. The cards use
 * UserCardForDormitory, which overrides IsLeaderSkillLocked to read leaderSkillFlg from the
 * response.
 */
namespace NetworkModel
{
    using Donuts;
    using Donuts.Datas;
    using Donuts.Network;

    public class ResDormitoryMain : BaseResponse
    {
        public static string ApiName = "dormitory/main";
        /// <summary> 寮名 </summary>
        [JsonField]
        public string name { get; private set; }
        /// <summary> 最大収容人数 </summary>
        [JsonField]
        public long maxNum { get; private set; }
        [JsonField]
        public UserCardForDormitory[] dormitoryCardList { get; private set; }
    }
    public class UserCardForDormitory : UserCard
    {
        /// <summary> リーダースキル開眼フラグ </summary>
        [JsonField]
        public bool leaderSkillFlg { get; private set; }

        public override bool IsLeaderSkillLocked()
        {
            // Locked is the inverse of the flag, so leaderSkillFlg true means the leader skill is
            // not locked.
            return !leaderSkillFlg;
        }
    }
}
