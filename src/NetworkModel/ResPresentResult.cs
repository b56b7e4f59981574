/*
 * Models the reply of present/result, where the player receives presents. It holds arrays of
 * granted cards, card potentials, items and ornaments, a status snapshot, the IDs of presents
 * taken, and lists of presents still pending. MovedPresentList reuses every member of UserPresent
 * and adds one ID. UserStatusForPresentResult repeats a few balances and has a CoinDetail
 * alongside the long coin value.
 */
using Donuts.Network;
using Donuts.Datas;

/// <summary>
/// プレゼント：選択結果
/// </summary>
namespace NetworkModel
{
    /// <summary>
    /// Every property below has a private setter, so after construction only this class or
    /// reflection can assign it.
    /// </summary>
    public class ResPresentResult : BaseResponse
    {
        [JsonField]
        public string resultMessage { get; private set; }                 // 選択結果のメッセージ
        [JsonField]
        public UserCard[] userCardList { get; private set; }              // プレイヤーのカード情報のリスト
        [JsonField]
        public UserCardPotential[] userCardPotential { get; private set; }// プレイヤーのカードの潜在情報のリスト
        [JsonField]
        public UserItem[] userItemList { get; private set; }              // プレイヤーのアイテム情報のリスト
        [JsonField]
        public UserOrnament[] userOrnamentList { get; private set; }      //プレイヤーが貰ったオーナメント
        [JsonField]
        public UserStatusForPresentResult userStatus { get; private set; }// プレイヤーの情報
        [JsonField]
        public long[] userPresentIdList { get; private set; }              // 受け取ったプレゼントのIDのリスト                               
        [JsonField]
        public long interimPresentNum { get; private set; }               // 未受理の配布プレゼントの数             
        /// <summary>
        /// Typed MovedPresentList, so each entry is a UserPresent with an extra
        /// interimUserPresentId.
        /// </summary>
        [JsonField]
        public MovedPresentList[] movedPresentList { get; private set; }   // 移行プレゼントの未受理リスト
        /// <summary>
        /// The two additional lists differ only by element type: this one holds UserPresent, the
        /// next one InterimPresent.
        /// </summary>
        [JsonField]
        public UserPresent[] additionalPresentList { get; private set; }  // 追加配布予定のプレゼントリスト 
        [JsonField]
        public InterimPresent[] additionalInterimPresentList { get; private set; }  // 追加配布予定のプレゼントリスト
        // APIのURL定義
        public static string ApiName = "present/result";



    }

    /// <summary>
    /// プレゼント選択時の結果（プレイヤー情報）
    /// </summary>
    public class UserStatusForPresentResult
    {
        [JsonField]
        public long money { get; private set; }           // お金
        [JsonField]
        public long coin { get; private set; }            // コイン
        [JsonField]
        public CoinDetail coinDetail { get; private set; }// コイン
        [JsonField]
        public long cardNum { get; private set; }         // 所持数
        [JsonField]
        public long friendPoint { get; private set; }     // フレンドポイント
        [JsonField]
        public long seventhPoint { get; private set; }    // 7th ポイント
    }

    /// <summary>
    /// プレゼントボックス：未受取プレゼント
    /// </summary>
    public class MovedPresentList : UserPresent
    {
        [JsonField]
        public long interimUserPresentId { get; private set; }  // ユーザープレゼントID
    }
}
