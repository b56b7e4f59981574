/*
 * Response after extending a dormitory. It gives the new capacity and the coins spent, plus the
 * coin status inherited from ResChangeCoinBase.
 */
namespace NetworkModel
{
    using Donuts;
    using Donuts.Datas;
    using Donuts.Network;

    public class ResDormitoryExtend : ResChangeCoinBase
    {
        public static string ApiName = "dormitory/extend";
        /// <summary> 拡張後の最大数 </summary>
        [JsonField]
        public long maxNum { get; private set; }
        /// <summary> 使用コイン </summary>
        [JsonField]
        public long price { get; private set; }
    }
}
