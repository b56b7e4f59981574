using Donuts.Datas;
using Donuts.Network;

namespace NetworkModel
{
	/// <summary>
	/// 他のプレイヤー情報のレスポンス
	/// </summary>
	public class ResOtherPlayerInfo : BaseResponse
	{
        /// <summary>URLパラメータ</summary>
        public static string ApiName = "player/other/main";
        /// <summary>ユーザーID</summary>
        [JsonField]
        public long userId { get; private set; }
        /// <summary>プレイヤー名</summary>
        [JsonField]
        public string userName { get; private set; }
        /// <summary>プレイヤーレベル</summary>
        [JsonField]
        public long level { get; private set; }
        /// <summary>プレイヤーアイコン</summary>
        [JsonField]
        public long userTypeId { get; private set; }
        /// <summary>現在のCP</summary>
        [JsonField]
        public long charisma { get; private set; }
        /// <summary>最大CP</summary>
        [JsonField]
        public long maxCharisma { get; private set; }
        /// <summary>カード所持数</summary>
        [JsonField]
        public long cardNum { get; private set; }
        /// <summary>カード上限数</summary>
        [JsonField]
        public long maxCardNum { get; private set; }
        /// <summary>STUDIOランク</summary>
        [JsonField]
        public long studioRank { get; private set; }
        /// <summary>プレイヤーのインタレストの勝利数</summary>
        [JsonField]
        public long winNum { get; private set; }
        /// <summary>プレイヤーのインタレストの敗北数</summary>
        [JsonField]
        public long loseNum { get; private set; }
        /// <summary>プロフィールに設定するカードID</summary>
        [JsonField]
        public long profileCardId { get; private set; }
        /// <summary>プロフィールコメント</summary>
        [JsonField]
        public string comment { get; private set; }
        /// <summary>フレンド関係の間柄</summary>
        [JsonField]
        public long relationType { get; private set; }
        /// <summary>フレンド申請ID</summary>
        [JsonField]
        public long friendRequestId { get; private set; }
        /// <summary>現在のログイン状況</summary>
        [JsonField]
        public string loginSituation { get; private set; }
    }
}
