using Donuts.Datas;
using Donuts.Network;
using Scenario.Data;

namespace NetworkModel
{
	/// <summary>
	/// プレイヤー情報のレスポンス
	/// </summary>
	public class ResPlayerInfo : BaseResponse
    {
        /// <summary>URLパラメータ</summary>
        public static string ApiName = "player/main";
        /// <summary>プレイヤーのステータス情報</summary>
        [JsonField]
        public UserStatusForPlayerInfo userStatus { get; private set; }
        /// <summary>プレイヤーのアピールユニット情報</summary>
        [JsonField]
        public PlayerUnit userAppealUnit { get; private set; }
        /// <summary>プレイヤー戦績情報</summary>
        [JsonField]
        public UserRecord userRecord { get; private set; }
    }

    /// <summary>
    /// プレイヤーのステータス情報
    /// </summary>
    public class UserStatusForPlayerInfo : UserStatusForPointChange
    {
        /// <summary>ユーザーID</summary>
        [JsonField]
        public long userId { get; private set; }
        /// <summary>プレイヤー名</summary>
        [JsonField]
        public string userName { get; private set; }
        /// <summary>プレイヤーのレベル</summary>
        [JsonField]
        public long level { get; private set; }
        /// <summary>プレイヤーのインタレストの表示レベルの合計</summary>
        [JsonField]
        public long ingTotalLevel { get; private set; }
        /// <summary>プレイヤーレベルアップに必要な経験値</summary>
        [JsonField]
        public long nextLvExp { get; private set; }
        /// <summary>プレイヤーのインタレストの次のレベルに必要な経験値</summary>
        [JsonField]
        public long ingNextLvExp { get; private set; }
        /// <summary>プレイヤーアイコン</summary>
        [JsonField]
        public long userTypeId { get; private set; }
        /// <summary>フレンド数</summary>
        [JsonField]
        public long friendCount { get; private set; }
        /// <summary>カードID</summary>
        [JsonField]
        public long profileCardId { get; private set; }
        /// <summary>ユーザーコード</summary>
        [JsonField]
        public string userCode { get; private set; }
        /// <summary>最終ログイン時刻</summary>
        [JsonField]
        public long lastLoginTime { get; private set; }
        /// <summary>コメント</summary>
        [JsonField]
        public string comment { get; private set; }
        /// <summary>フレンド関係の間柄</summary>
        [JsonField]
        public long relationType { get; private set; }
        /// <summary>フレンド申請ID</summary>
        [JsonField]
        public long friendRequestId { get; private set; }
    }

    /// <summary>
    /// プレイヤーユニット情報
    /// </summary>
    public class PlayerUnit
    {
        /// <summary>ユニット名</summary>
        [JsonField]
        public string unitName { get; private set; }
        /// <summary>ユニットのカード情報</summary>
        [JsonField]
        public PlayerUnitCard[] unitCardList { get; private set; }
    }
    
    /// <summary>
    /// プレイヤーユニットのカード情報
    /// </summary>
    public class PlayerUnitCard : UserCardBase
    {
        /// <summary>ユニット編成グループ番号</summary>
        [JsonField]
        public long group { get; private set; }
        /// <summary>ユニット編成グループ内の配置番号</summary>
        [JsonField]
        public long position { get; private set; }
        /// <summary>キャラクターのレベル</summary>
        [JsonField]
        public long level { get; private set; }
        /// <summary>キャラクターのレベルの上限値</summary>
        [JsonField]
        public long levelMax { get; private set; }
        /// <summary>キャラクターの経験値</summary>
        [JsonField]
        public long exp { get; private set; }
        /// <summary>キャラの親密度レベル</summary>
        [JsonField]
        public long intimatePoint { get; private set; }
    }

    /// <summary>
    /// ユーザー戦績情報
    /// </summary>
    public class UserRecord 
    {
        /// <summary>難易度別の戦績情報</summary>
        [JsonField]
        public LiveStageRecord[] liveStageDifficulties { get; private set; }
        /// <summary>最大楽曲を解放した数</summary>
        [JsonField]
        public long maxMusicCount { get; private set; }
        /// <summary>Point/ソロスカウト/ソロレッスンクリア数</summary>
        [JsonField]
        public long scoutClearCount { get; private set; }
        /// <summary>最大楽曲の解放曲数</summary>
        [JsonField]
        public long maxScoutCount { get; private set; }
        /// <summary>伝説をクリアした回数</summary>
        [JsonField]
        public long legendClearCount { get; private set; }
        /// <summary>最大伝説の解放曲数</summary>
        [JsonField]
        public long maxLegendCount { get; private set; }
        /// <summary>コレクション数</summary>
        [JsonField]
        public long userLibraryCount { get; private set; }
    }

    /// <summary>
    /// ライブステージ戦績情報
    /// </summary>
    public class LiveStageRecord
    {
        /// <summary>スコア</summary>
        [JsonField]
        public long score { get; private set; }
        /// <summary>コンボ数</summary>
        [JsonField]
        public long combo { get; private set; }
        /// <summary>クリア率</summary>
        [JsonField]
        public long clear { get; private set; }
    }
}
