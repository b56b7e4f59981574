using Donuts.Network;
using Donuts.Datas;

namespace NetworkModel
{
	/// <summary>
	/// ネクストナンバーライブトップ処理のレスポンス
	/// </summary>
	public class ResNextNumberLiveTop : BaseResponse
    {
        /// <summary>URLパラメータ</summary>
        public static string ApiName = "nnlive/top";
        /// <summary>イベント情報</summary>
        [JsonField]
        public EventInfoForNextNumberLive eventInfo { get; private set; }
        /// <summary>ユーザーのイベント状態</summary>
        [JsonField]
        public UserEventStatusForNextNumberLive userEventStatus { get; private set; }
        /// <summary>ルーレットガチャが実行可能か</summary>
        [JsonField]
        public bool isGachaReady { get; private set; }
        /// <summary>エピソードライブ前の解説をどうするか(NULLで処理しない)</summary>
        [JsonField]
        public LivePointPopup[] livePointPopupList { get; private set; }
    }

    /// <summary>
    /// ユーザーのイベント状態
    /// </summary>
    public class UserEventStatusForNextNumberLive
    {
        /// <summary>ルール説明を表示するフラグ</summary>
        [JsonField]
        public bool isShowRule { get; private set; }
        /// <summary>ルール説明 初期表示ページ NONE(-1を送る)|見出し1，見出し2，見出し3，・・・ (見出しの数はCPの最大数を超えない)</summary>
        [JsonField]
        public long initialRulePage { get; private set; }
        /// <summary>現在のイベントポイント</summary>
        [JsonField]
        public long numEventPoint { get; private set; }
        /// <summary>イベント内順位</summary>
        [JsonField]
        public long numEventRanking { get; private set; }
        /// <summary>現在のライブポイント</summary>
        [JsonField]
        public long numLivePoint { get; private set; }
        /// <summary>EPシンクロゲージの割合</summary>
        [JsonField]
        public long synchroGaugeRate { get; private set; }
        /// <summary>ネクストナンバーライブでの与ダメージ量 X / 100</summary>
        [JsonField]
        public float damageRate { get; private set; }
        /// <summary>ネクストナンバーライブライブpt取得量倍率 X / 100(%)</summary>
        [JsonField]
        public long livePointGetRate { get; private set; }
        /// <summary>ネクストナンバーライブイベントpt取得量倍率 X / 100(%)</summary>
        [JsonField]
        public long eventPointGetRate { get; private set; }
        /// <summary>最大ギアモードが発動しているかどうか</summary>
        [JsonField]
        public bool isMaxMode { get; private set; }
        /// <summary>最大ギアモード終了時刻</summary>
        [JsonField]
        public long maxModeEndTime { get; private set; }
        /// <summary>ネクストナンバーライブのコストポイント(CP)</summary>
        [JsonField]
        public EventCpForNextNumberLive eventCp { get; private set; }
        /// <summary>次に入手できる報酬</summary>
        [JsonField]
        public EventReward nextReward { get; private set; }
        /// <summary>保有トライアイテム</summary>
        [JsonField]
        public UserItemForNextNumberLive[] userItemList { get; private set; }
    }

    /// <summary>
    /// ネクストナンバーライブイベント用のアイテム情報
    /// </summary>
    public class UserItemForNextNumberLive
    {
        /// <summary>アイテムID</summary>
        [JsonField]
        public long itemId { get; private set; }
        /// <summary>アイテム数</summary>
        [JsonField]
        public long itemNum { get; private set; }
    }

    /// <summary>
    /// ネクストナンバーライブのイベントCP
    /// </summary>
    public class EventCpForNextNumberLive
    {
        /// <summary>現在のCP</summary>
        [JsonField]
        public long currentNum { get; private set; }
        /// <summary>最大CP</summary>
        [JsonField]
        public long maxNum { get; private set; }
        /// <summary>CP回復までの時間</summary>
        [JsonField]
        public long recoveryTime { get; private set; }
    }

    /// <summary>
    /// ネクストナンバーライブのイベント情報
    /// </summary>
    public class EventInfoForNextNumberLive : EventInfo
    {
        /// <summary>背景名</summary>
        [JsonField]
        public string backGroundName { get; private set; }
        /// <summary>トップ上部イメージ名</summary>
        [JsonField]
        public string eventTopImageName { get; private set; }
        /// <summary>ヘルプページURL</summary>
        [JsonField]
        public string helpUrl { get; private set; }
        /// <summary>ネクストナンバーライブのライブポイント名</summary>
        [JsonField]
        public string livePointName { get; private set; }
    }

    /// <summary>
    /// エピソードライブ前の解説
    /// </summary>
    public class LivePointPopup
    {
        /// <summary>タイトル</summary>
        [JsonField]
        public string title { get; private set; }
        /// <summary>解説文</summary>
        [JsonField]
        public string description { get; private set; }
        /// <summary>エピソードライブ獲得ライブポイント(-1なら使用しない)</summary>
        [JsonField]
        public int livePointNum { get; private set; }
    }
}
