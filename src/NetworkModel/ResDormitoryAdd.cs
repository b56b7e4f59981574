namespace NetworkModel
{
    using Donuts;
    using Donuts.Datas;
    using Donuts.Network;

    /// <summary> ドミトリー追加 </summary>
    public class ResDormitoryAdd : ResChangeCoinBase
    {
        public static string ApiName = "dormitory/add";
        /// <summary> 追加したドミトリーのID </summary>
        [JsonField]
        public long userDormitoryId { get; private set; }
        /// <summary> 使用コイン </summary>
        [JsonField]
        public long price { get; private set; }
    }
}
