/*
 * Response to the first transfer call. It returns an encrypted transfer code with its
 * initialization vector, the user id and the request id of the transfer request API.
 */
namespace NetworkModel
{
    using Donuts;
    using Donuts.Datas;
    using Donuts.Network;

    public class ResFirstInheriting : BaseResponse
    {
        public static string ApiName = "inheriting/first";

        /// <summary> 初期化ベクトル </summary>
        [JsonField]
        public string ivs { get; private set; }
        /// <summary> 引継ぎコードを暗号化したもの </summary>
        [JsonField]
        public string eud { get; private set; }
        /// <summary> ユーザーID </summary>
        [JsonField]
        public long pid { get; private set; }
        /// <summary> 引き継ぎ要求APIのリクエストID </summary>
        [JsonField]
        public long requestId { get; private set; }
    }
}
