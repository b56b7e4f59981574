/*
 * Response listing the user's dormitories. Each entry gives the dormitory's id, name, current card
 * count, capacity and a price.
 */
namespace NetworkModel
{
    using Donuts;
    using Donuts.Datas;
    using Donuts.Network;

    /// <summary> 所持寮情報取得 </summary>
    public class ResDormitoryList : BaseResponse
    {
        public static string ApiName = "dormitory/list";
        [JsonField]
        public DormitoryInfo[] dormitoryInfoList { get; private set; }
    }
    public class DormitoryInfo
    {
        [JsonField]
        public long userDormitoryId { get; private set; }
        [JsonField]
        public string name { get; private set; }
        [JsonField]
        public long cardNum { get; private set; }
        [JsonField]
        public long maxNum { get; private set; }
        [JsonField]
        public long price { get; private set; }
    }
}
