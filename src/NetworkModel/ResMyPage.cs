/*
 * Response models for the my-page call, bundling user status, event, banner, login bonus,
 * character voice and popup data. Most types are plain server fields. The logic sits in three
 * places. LoginBonus looks up its coordinate master lazily and builds an image name.
 * EventInfoForMyPage routes its event type to the web view or to a scene. EventCpForMyPage is
 * filled from the response and can be overwritten from another event's CP data through its
 * UpdateFor methods, with SetName choosing its label from an event type.
 */
using Donuts;
using Donuts.Common;
using Donuts.Datas;
using Donuts.Network;
using Donuts.Resource;
using UnityEngine;

namespace NetworkModel
{
	/// <summary>
	/// マイページ呼び出しのレスポンス
	/// </summary>
	public class ResMyPage : BaseResponse
	{
		/// <summary>URLパラメータ</summary>
		public static string ApiName = "mypage";

        /// <summary>メインで使うユーザーステータス</summary>
        [JsonField]
        public UserStatusForPointChange userStatus { get; private set; }

        /// <summary>自分のインタレスト情報</summary>
        [JsonField]
        public IngStatusForMyPage ingInfo { get; private set; }

        /// <summary>未受領報酬</summary>
        [JsonField]
        public Present present { get; private set; }

        /// <summary>開催中イベント総合情報</summary>
        [JsonField]
        public EventInfoForMyPage eventInfo { get; private set; }

        /// <summary>メールスクリプト</summary>
        [JsonField]
        public string scenarioScript { get; private set; }

        /// <summary>ログインボーナスリスト</summary>
        [JsonField]
        public LoginBonus[] loginBonusList { get; private set; }

        /// <summary>バナー情報</summary>
        [JsonField]
        public Banner[] banner { get; private set; }

        /// <summary>メイン処理軽微なエラー時に出すメッセージ</summary>
        [JsonField]
        public string message { get; private set; }

        /// <summary>キャラクター情報</summary>
        [JsonField]
        public Character character { get; private set; }

        /// <summary>選択したキャラクター背景</summary>
        [JsonField]
        public Background[] background { get; private set; }

        /// <summary>新規画面開放ページ</summary>
        [JsonField]
        public long updateInfoPage { get; private set; }

        /// <summary>アップデートバージョン名</summary>
        [JsonField]
        public string updateInfoVersion { get; private set; }

        /// <summary>DB バージョン管理</summary>
        [JsonField]
        public long subRev { get; private set; }

        [JsonField]
        public string[] deleteList { get; private set; }
        [JsonField]
        public string sql { get; private set; }

        /// <summary>お知らせ未閲覧件数</summary>
        [JsonField]
        public int informationNum { get; private set; }
        /// <summary>メニューの数字バッジ</summary>
        [JsonField]
        public int[] badgeList { get; private set; }

        /// <summary> 強制ポップアップ </summary>
        [JsonField]
        public ForcePopup forcePopup { get; private set; }

        /// <summary>ムービー(ファイル名)</summary>
        [JsonField]
        public string movie { get; private set; }

        [JsonField]
        public BeginnerMission beginnerMission { get; private set; }
        /// <summary>ログインボーナスモーダル用情報</summary>
        [JsonField]
        public RewardPopupData[] rewardPopupList { get; private set; }
    }

    /// <summary>
    /// 背景情報
    /// </summary>
    public class Background
    {
        /// <summary>自由会話背景番号</summary>
        [JsonField]
        public long id { get; private set; }
        /// <summary>自由会話背景名</summary>
        [JsonField]
        public string filename { get; private set; }
    }

    /// <summary>
    /// キャラクター情報
    /// </summary>
    public class Character
    {
        /// <summary>キャラクターカードID</summary>
        [JsonField]
        public long cardId { get; private set; }
        /// <summary>挨拶音声ダウンロードフラグ</summary>
        [JsonField]
        public bool voiceDownloadFlg { get; private set; }
        /// <summary>挨拶音声情報</summary>
        [JsonField]
        public CharaVoice[] charaVoice { get; private set; }
    }

    /// <summary>
    /// 挨拶音声情報
    /// </summary>
    public class CharaVoice
    {
        /// <summary>挨拶メッセージ</summary>
        [JsonField]
        public string message { get; private set; }
        /// <summary>0: ログイン 1：行動画面 2：通常レッスン3：Ｓレッスン4：ランキング5：タップ6：ログインボーナス7：ログインガチャ10：ルーレットガチャ【ネクスト専用】</summary>
        [JsonField]
        public long type { get; private set; }
        /// <summary>再生確率</summary>
        [JsonField]
        public long rate { get; private set; }
        /// <summary>音声ファイル名</summary>
        [JsonField]
        public string filename { get; private set; }
    }

    /// <summary>
    /// バナー中情報
    /// </summary>
    public class Banner
    {
        /// <summary>遷移シーン名</summary>
        [JsonField]
        public string sceneName { get; private set; }
        /// <summary>遷移先URL</summary>
        [JsonField]
        public string url { get; private set; }
        /// <summary>バナー画像パス</summary>
        [JsonField]
        public string imgPath { get; private set; }
    }

    /// <summary>
    /// ログインボーナス情報
    /// </summary>
    public class LoginBonus
    {
        /// <summary>ログインボーナス名</summary>
        [JsonField]
        public string loginBonusName { get; private set; }
        /// <summary>ログインボーナスID</summary>
        [JsonField]
        public long loginBonusId { get; private set; }
        /// <summary>シート開始日を0とした経過日数</summary>
        [JsonField]
        public long loginCount { get; private set; }
        /// <summary>コンプリートフラグ</summary>
        [JsonField]
        public bool isComplete { get; private set; }
        /// <summary>期限</summary>
        [JsonField]
        public string deadline { get; private set; }

        // ログインボーナスマスタ
        private LoginBonusCoordinateMaster master;
        // ログインボーナスマスタ
        public LoginBonusCoordinateMaster Master
        {
            get
            {
                // A null lookup result is not cached, so the lookup repeats on each access until a
                // row is found.
                if (master == null)
                {
                    // The lookup is keyed by both loginBonusId and loginCount, so each elapsed-day
                    // position resolves its own coordinate row.
                    master = LoginBonusCoordinateMaster.GetByPK(loginBonusId, loginCount);
                }
                return master;
            }
        }

        /// <summary>
        /// Reading Master.SheetId means a master row must exist for this id and count; otherwise
        /// the call throws.
        /// </summary>
        public string GetFileName()
        {
            //ログインボーナス管理テーブルのID
            //ガチャシートID(開始Index1からの連続した数字)
            string fileName = "login_bonus_{0:D2}.jpg";

            // The format has only placeholder {0}, so only loginBonusId is inserted, padded to two
            // digits: id 7 gives login_bonus_07.jpg. Master.SheetId is still evaluated, which
            // triggers the master lookup.
            return string.Format(fileName, loginBonusId, Master.SheetId);
        }
    }

    /// <summary>
    /// マイページ処理の開催中のイベント情報
    /// </summary>
    public class EventInfoForMyPage
    {
        /// <summary>
        /// 1: PvP
        /// 2: 音撃
        /// 3: (Local)歌唱
        /// 4: パフォーマッチ
        /// 5: WebView使用ページ
        /// 6: ネクスト
        /// 7: JACK
        /// </summary>
        [JsonField]
        public int type { get; private set; }
        // バナー画像URL
        [JsonField]
        public string imgPath { get; private set; }
        // WebView 利用先
        [JsonField]
        public string url { get; private set; }
        // イベント開催終了時間
        [JsonField]
        public long endTime { get; private set; }
        //イベントのコストポイント(CP)
        [JsonField]
        public EventCpForMyPage eventCp { get; private set; }

        /// <summary>
        /// 現在のイベントに対応したSceneへ遷移する、随時追加
        /// </summary>
        public void LoadScene()
        {
            // Type 5 never consults TargetScenes. It opens url in the web view with an empty
            // second argument.
            if (type == 5)
            {
                WebViewManager.Instance.Open(url, string.Empty);
            }
            else
            {
                // Type indexes TargetScenes directly. 1 goes to PvpTop, 3 to SongSelect, 4 to
                // PerforMatchEntry, 6 to NextNumberLiveTop and 7 to JackTop, while 0 and 2 load
                // Scene.None. Any type below 0 or above 7 throws IndexOutOfRangeException.
                SceneManager.Instance.LoadScene(TargetScenes[type]);
            }
        }

        // パネルタイプから遷移するシーンを検索する
        private readonly Scene[] TargetScenes = new Scene[] { Scene.None, Scene.PvpTop, Scene.None, Scene.SongSelect, Scene.PerforMatchEntry, Scene.None, Scene.NextNumberLiveTop, Scene.JackTop };
    }

    /// <summary>
    /// 現在付与待ちの報酬
    /// </summary>
    public class Present
    {
        /// <summary>付与待ち報酬</summary>
        [JsonField]
        public long presentNum { get; private set; }
	}

    /// <summary>
    /// 二つ星Pt/リソース回復
    /// </summary>
    public class UserStatusForPointChange
    {
        /// <summary>現在のCP(二つ星pt)</summary>
        [JsonField]
        public long charisma { get; private set; }
        /// <summary>最大CP</summary>
        [JsonField]
        public long maxCharisma { get; private set; }
        /// <summary>CP回復までの時間</summary>
        [JsonField]
        public long charismaRecoveryTime { get; private set; }
    }
    
    /// <summary>
    /// マイページ処理で使うインタレスト情報
    /// </summary>
    public class IngStatusForMyPage : IngStatus
    {
        /// <summary>スカウトチケット所持枚数</summary>
        [JsonField]
        public long ticketNum { get; private set; }
        /// <summary>レッスン期間フラグ/レッスン開放フラグ</summary>
        [JsonField]
        public bool isLessonTime { get; private set; }
        /// <summary>未読メール件数</summary>
        [JsonField]
        public long mailNum { get; private set; }
    }

    /// <summary>
    /// マイページのイベントCPの内容
    /// </summary>
    public class EventCpForMyPage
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
        /// <summary>CP回復秒</summary>
        [JsonField]
        public long recoverySecond { get; private set; }
        /// <summary>CP名前</summary>
        public MessageID Name { get; private set; }

        public void SetName(long eventType)
        {
            // The long is cast straight to OpenEventType. Any value not matching PvP, PerforMatch,
            // NextNumberLive or Jack falls to the default case and sets MessageID.None.
            switch ((OpenEventType)eventType)
            {
                case OpenEventType.PvP:
                    Name = MessageID.Holollium;
                    break;
                case OpenEventType.PerforMatch:
                    Name = MessageID.PerforMatchEnergy;
                    break;
                case OpenEventType.NextNumberLive:
                    Name = MessageID.TryPoint;
                    break;
                case OpenEventType.Jack:
                    Name = MessageID.MediaJack;
                    break;
                default:
                    Name = MessageID.None;
                    break;
            }
        }

        /// <summary>
        /// Sets the same label SetName gives NextNumberLive. info is optional: without it, 0 is
        /// passed as recoverySecond, and updateData then keeps the current value. cp must not be
        /// null.
        /// </summary>
        public void UpdateForNextNumber(EventCpForNextNumberLive cp, EventInfo info = null)
        {
            Name = MessageID.TryPoint;
            updateData(cp.currentNum, cp.maxNum, cp.recoveryTime, info != null ? info.eventCpRecoverySecond : 0);
        }

        /// <summary>
        /// Maps EventCp's numPoint, maxPoint and recoveryTime onto the shared fields. The default
        /// recoverySecond of 0 keeps the existing value.
        /// </summary>
        public void UpdateForPerforMatch(EventCp cp, long recoverySecond = 0)
        {
            Name = MessageID.PerforMatchEnergy;
            updateData(cp.numPoint, cp.maxPoint, cp.recoveryTime, recoverySecond);
        }
        
        /// <summary>
        /// Maps the PvP star count, star maximum and star recovery time onto the shared CP fields.
        /// </summary>
        public void UpdateForPvp(EventCpForPvp cp, long recoverySecond = 0)
        {
            Name = MessageID.Holollium;
            updateData(cp.eventStar, cp.maxEventStar, cp.eventStarRecoveryTime, recoverySecond);
        }

        /// <summary>
        /// Jack's Boost is the only source here that always supplies its own recoverySecond. That
        /// value is still skipped when it is 0.
        /// </summary>
        public void UpdateForJack(Boost boost)
        {
            Name = MessageID.MediaJack;
            updateData(boost.currentNum, boost.maxNum, boost.recoveryTime, boost.recoverySecond);
        }

        /// <summary>
        /// This is the one place the UpdateFor methods write the shared fields, which have private
        /// setters. The CP data stays readable through the same properties whichever event supplied
        /// it.
        /// </summary>
        private void updateData(long currentNum, long maxNum, long recoveryTime, long recoverySecond = 0)
        {
            this.currentNum = currentNum;
            this.maxNum = maxNum;
            this.recoveryTime = recoveryTime;
            // Zero stands for no value. If recoverySecond was 30 and an update passes 0, it stays
            // 30, while current, max and recovery time are always overwritten.
            if (recoverySecond != 0)
            {
                this.recoverySecond = recoverySecond;
            }
        }
    }
}
