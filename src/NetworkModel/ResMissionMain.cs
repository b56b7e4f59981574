/*
 * Response models for the mission list. Each Mission category holds its UserMission entries, and
 * each UserMission carries its Reward array. UserMission builds a RewardData from its first reward
 * once and caches it, and lets the client set rewardReceived locally after a claim. Mission
 * derives its menu image name from its category.
 */
using Donuts.Datas;
using Donuts.Network;

namespace NetworkModel
{
    /// <summary>
    /// ミッションメイン処理のレスポンス
    /// </summary>
    public class ResMissionMain : BaseResponse
    {
        /// <summary>URLパラメータ</summary>
        public static string ApiName = "mission/main";
        /// <summary>ミッションリスト</summary>
        [JsonField]
        public Mission[] missionList { get; private set; }
    }

    /// <summary>
    /// ミッション情報
    /// </summary>
    public class Mission : TabListMenuData
    {
        /// <summary> メニュー画像のパス </summary> 
        public override string MenuPath
        {
            // Category is cast to int and zero-padded to two digits. Category 3 gives
            // mission_menu_03.png and 12 gives mission_menu_12.png; values of 100 or more keep all
            // their digits.
            get { return "mission_menu_" + ((int)category).ToString("00") + ".png"; }
        }

        /// <summary>ミッションカテゴリID</summary>
        [JsonField]
        public long category { get; private set; }
        /// <summary>バナー画像パス</summary>
        [JsonField]
        public string bannerPath { get; private set; }
        /// <summary>ユーザーのミッションリスト</summary>
        [JsonField]
        public UserMission[] userMissionList { get; private set; }
    }

    /// <summary>
    /// ユーザーのミッション進行情報
    /// </summary>
    public class UserMission
    {
        /// <summary>ミッションID</summary>
        [JsonField]
        public long missionId { get; private set; }
        /// <summary>ユーザーミッションID</summary>
        [JsonField]
        public long userMissionId { get; private set; }
        /// <summary>ミッション詳細</summary>
        [JsonField]
        public string description { get; private set; }
        /// <summary>達成済み回数</summary>
        [JsonField]
        public long achievementNum { get; private set; }
        /// <summary>目標回数</summary>
        [JsonField]
        public long targetNum { get; private set; }
        /// <summary>達成フラグ</summary>
        [JsonField]
        public bool achieved { get; private set; }
        /// <summary>報酬受領フラグ</summary>
        [JsonField]
        public bool rewardReceived { get; private set; }
        /// <summary>報酬タイプ</summary>
        [JsonField]
        public long rewardType { get; private set; }
        /// <summary>報酬ID</summary>
        [JsonField]
        public long rewardId { get; private set; }
        /// <summary>報酬数</summary>
        [JsonField]
        public long rewardNum { get; private set; }
        /// <summary>実行できるゲーム画面のシーン名</summary>
        [JsonField]
        public string sceneName { get; private set; }
        /// <summary>ミッション報酬リスト</summary>
        [JsonField]
        public Reward[] rewards { get; private set; }

        // ミッション報酬情報
        private RewardData rewardData;
        // ミッション報酬情報
        public RewardData RewardData
        {
            get
            {
                // The cache is filled once. Later changes to rewards[0] through its public setters
                // are not reflected in the RewardData already returned.
                if (rewardData == null)
                {
                    // Only the first reward is used. rewards must be non-null and hold at least
                    // one entry on first access, because the array is indexed directly.
                    rewardData = new RewardData(rewards[0].reward_type, rewards[0].reward_id, rewards[0].reward_num);
                }
                return rewardData;
            }
        }

        /// <summary>
        /// 報酬受領フラグを更新する
        /// </summary>
        public void UpdateRewardReceived(bool isReceived)
        {
            // Changes only this local copy. achieved and the cached RewardData are left as they
            // are.
            rewardReceived = isReceived;
        }
    }

    /// <summary>
    /// 報酬のデータ
    /// </summary>
    public class Reward
    {
        /// <summary>リクエストに持たせて返す ID</summary>
        [JsonField]
        public long id { get; private set; }
        /// <summary>リクエストに持たせて返す リワードグループ ID</summary>
        [JsonField]
        public long reward_group_id { get; private set; }
        /// <summary>リワードタイプ</summary>
        [JsonField]
        public long reward_type { get; set; }
        /// <summary>リワードタイプに応じたマスタのID</summary>
        [JsonField]
        public long reward_id { get; set; }
        /// <summary>リワード数</summary>
        [JsonField]
        public long reward_num { get; set; }
        /// <summary>リワード経験値</summary>
        [JsonField]
        public long rewardExp { get; private set; }
        /// <summary>リワードマネー</summary>
        [JsonField]
        public long rewardMoney { get; private set; }
    }
}
