/*
 * Response after moving cards between dormitories. It returns the resulting card list, potential
 * data for the cards and the user's total card count.
 */
namespace NetworkModel
{
    using Donuts;
    using Donuts.Datas;
    using Donuts.Network;

    /// <summary> 寮変更 </summary>
    public class ResDormitoryMove : BaseResponse
    {
        public static string ApiName = "dormitory/move";
        /// <summary> 変更申請後の所属ユーザカード配列 </summary>
        [JsonField]
        public UserCard[] userCardList { get; private set; }
        /// <summary> カード所属変更で必要なポテンシャル </summary>
        [JsonField]
        public UserCardPotential[] userCardPotential { get; private set; }
        [JsonField]
        public UserStatusForDormitoryMove userStatus { get; private set; }
    }
    public class UserStatusForDormitoryMove
    {
        /// <summary> 保持カード数 </summary>
        [JsonField]
        public long cardNum { get; private set; }
    }
}
