/*
 * Holds a server-sent reward popup's title, description and reward list, and shows them in an
 * AchieveRewardPopup.
 */
using System;
using System.Linq;
using Donuts.Datas;

namespace NetworkModel
{
    /// <summary>
    /// 雑多な報酬獲得時のポップアップの表示情報格納クラス
    /// </summary>
    public class RewardPopupData
    {
        /// <summary>タイトル</summary>
        [JsonField]
        public string title { get; private set; }

        /// <summary>説明文</summary>
        [JsonField]
        public string description { get; private set; }

        /// <summary>報酬リスト</summary>
        [JsonField]
        public RewardItem[] rewardList { get; private set; }

        /// <summary>
        /// 雑多な報酬獲得時のポップアップ表示
        /// </summary>
        /// <param name="callback">ポップアップ終了時に呼ばれる</param>
        public void Show(Action callback)
        {
            // Title, text, rewards and the close handler are all set inside the setup callback
            // before popup.Show.
            BasePopUp<AchieveRewardPopup>.CreateInstance(
                popup =>
            {
                popup.UpdateTitle(this.title);

                popup.UpdateAttention(this.description);

                // Each RewardItem is wrapped in a RewardData; rewardList must be non-null, or
                // Select throws.
                var reward = this.rewardList.Select(d => new RewardData(d)).ToList();

                popup.SetData(reward);

                // The caller's callback is attached to OnClose instead of being run here.
                popup.OnClose += callback;

                popup.Show();
            },
            PopUpAlphaType.Light);
        }
    }
}
