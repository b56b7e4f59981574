/*
 * Response after a beginner mission result. It gives the mission state, whether the user leveled
 * up, and a user status that adds level, exp and the exp still needed for the next level to the
 * fields inherited from UserStatusForPointChange.
 */
using Donuts;
using Donuts.Datas;
using Donuts.Network;

namespace NetworkModel
{
    public class ResBeginnerMissionResult : BaseResponse
    {
        public static string ApiName = "mypage/beginnermission/result";
        [JsonField]
        public BeginnerMission beginnerMission { get; private set; }
        [JsonField]
        public bool levelUpFlg { get; private set; }
        [JsonField]
        public UserStatusForBeginnerMission userStatus { get; private set; }
    }
    public class UserStatusForBeginnerMission : UserStatusForPointChange
    {
        /// <summary> レベル </summary>
        [JsonField]
        public long level { get; private set; }
        /// <summary> 所持経験値 </summary>
        [JsonField]
        public long exp { get; private set; }
        /// <summary> 次のレベルに移行する残り経験値 </summary>
        [JsonField]
        public long nextLvExp { get; private set; }
    }
}
