/*
 * Response models for the coin shop screen and for adding a unit. Both derive from
 * ResChangeCoinBase, so each also carries the user's coin count and free coin purchase state in
 * userStatus, alongside its own payload. Properties marked JsonField have private setters, so
 * outside code can only read them.
 */
using Donuts;
using Donuts.Datas;
using Donuts.Network;

namespace NetworkModel
{
    /// <summary> ショップ画面-コイン画面で使用Api </summary>
    public class Res7thCoinMain : ResChangeCoinBase
    {
        /// <summary>
        /// API path for this response; it is a public static field, not a constant, so it can be
        /// reassigned at run time.
        /// </summary>
        public static string ApiName = "shop/coin/main";
        /// <summary> その時に有効なコイン商品一覧 </summary>
        [JsonField]
        public SaleCoin[] saleCoinList { get; private set; }
    }
    public class UserStatusFor7thCoinMain
    {
        /// <summary> 保有コイン数 </summary>
        [JsonField]
        public long coin { get; private set; }
        [JsonField]
        public CoinDetail coinDetail { get; private set; }
    }
    public class CoinDetail
    {
        /// <summary> フリーコイン購入時の現在の購入数 </summary>
        [JsonField]
        public long freeCoin { get; private set; }
        /// <summary> フリーコイン購入時の次の購入上限の金額 </summary>
        [JsonField]
        public long nextLimitCoin { get; private set; }
        [JsonField]
        public long nextLimitTime { get; private set; }
    }
    public class SaleCoin
    {
        [JsonField]
        public long saleCoinId { get; private set; }
        [JsonField]
        public string productId { get; private set; }
        [JsonField]
        public string saleCoinName { get; private set; }
        [JsonField]
        public long saleCoinNum { get; private set; }
        [JsonField]
        public long price { get; private set; }
        [JsonField]
        public string description { get; private set; }
        [JsonField]
        public string limit { get; private set; }
        [JsonField]
        public bool isSale { get; private set; }
    }
    /// <summary> その他ユーザーのコインに関する情報を取得 </summary>
    public class ResChangeCoinBase : BaseResponse
    {
        [JsonField]
        public UserStatusFor7thCoinMain userStatus { get; private set; }
    }
    /// <summary> ユニット追加API </summary>
    public class ResAddUnit : ResChangeCoinBase
    {
        /// <summary>
        /// Adding a unit returns the new unit together with the updated coin status inherited from
        /// ResChangeCoinBase.
        /// </summary>
        public static string ApiName = "unit/add";

        /// <summary> 追加したユニットの情報 </summary>
        [JsonField]
        public UserUnit userUnit { get; private set; }
    }
}
