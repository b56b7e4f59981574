/*
 * Response to first setup. It returns an encrypted transfer code with its initialization vector,
 * and the primary key of the user table row.
 */
namespace NetworkModel
{
    using Donuts;
    using Donuts.Datas;
    using Donuts.Network;

    public class ResFirstSetup : BaseResponse
    {
        public static string ApiName = "setup/first";

        /// <summary> 初期化ベクトル </summary>
        [JsonField]
        public string ivs { get; private set; }
        /// <summary> 引継ぎコードを暗号化したもの </summary>
        [JsonField]
        public string eud { get; private set; }
        /// <summary> ユーザーテーブルの主キー </summary>
        [JsonField]
        public long tpid { get; private set; }
    }
}
