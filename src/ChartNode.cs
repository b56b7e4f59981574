/*
 * A carousel node for one chart: jacket, lock state, achievement rank icons, a "new" marker and a
 * campaign sub-label, drawn at a large or small size. Initialize stores the two callbacks before
 * SetData runs. SetData fills the visuals and re-applies the node's current pickup state. Pickup
 * reports the chart through onPickupChange. OnTap calls onDecide only while the node is picked up
 * and its chart is selectable. A long tap opens an achievement popup, except during the tutorial.
 */
using UnityEngine;
using UnityEngine.UI;
using Donuts.Common;
using NetworkModel;

public class ChartNode : CarouselNode
{
    [System.Serializable]
    private struct RankIcon
    {
        /// <summary>
        /// The outer array is indexed by an achievement's achieveType and this inner array by its
        /// highRank.
        /// </summary>
        public Sprite[] Rank;
    }

    /// <summary>
    /// 200 / 300 is the 2/3 scale that RemovePickup applies to the icon container and the scaler.
    /// </summary>
    private const float PickupSize = 300;
    private const float DefaultSize = 200;

    [SerializeField]
    private RawImage jacket;

    [SerializeField]
    private RawImage subLabel;

    [SerializeField]
    private LayoutElement size;

    [SerializeField]
    private Transform lockedImage;

    [SerializeField]
    private Text lockedLevel;

    [SerializeField]
    private Transform scaler;

    [SerializeField]
    private Transform iconContainer;

    [SerializeField]
    private Image[] icons;

    [SerializeField]
    private RankIcon[] iconSprites;

    [SerializeField]
    private Sprite newSprite;

    public uTools.uTweenAlpha Fader;

    private readonly Color LockedColor = new Color(0.3f, 0.3f, 0.3f);

    private Chart chart;

    private System.Action<Chart> onPickupChange;

    private System.Action<Chart> onDecide;

    public bool IsPickuped { get; private set; }

    public void Initialize(System.Action<Chart> onPickupChange, System.Action<Chart> onDecide)
    {
        this.onPickupChange = onPickupChange;
        this.onDecide = onDecide;
    }

    public void SetData(Chart chart)
    {
        this.chart = chart;
        gameObject.SetActive(true);
        ResourceManager.Instance.LoadTexture(chart.GetJacketName(), tex => jacket.texture = tex);

        if (!chart.IsSelectable) {
            lockedImage.gameObject.SetActive(true);
            var message = chart.IsOverOpenLevel ? MessageID.LiveStageLockNoPlay : MessageID.LiveStageLockShortageLevel;
            lockedLevel.text = MessageManager.GetMessage(message, chart.Master.OpenLevel);
            jacket.color = LockedColor;
            // Locked charts always take the small layout and return before the rank icons, the new
            // marker and the sub-label are touched.
            RemovePickup();
            return;
        }

        // Icon slot i belongs to achievement i, so icons needs at least as many entries as
        // userAchieveList. A highRank of 0 hides the slot.
        for (var i = 0; i < chart.userAchieveList.Length; i++) {
            var achieve = chart.userAchieveList[i];
            if (achieve.highRank != 0) {
                icons[i].enabled = true;
                icons[i].sprite = iconSprites[achieve.achieveType].Rank[achieve.highRank];
                icons[i].SetNativeSize();
            } else {
                icons[i].enabled = false;
            }
        }

        if (chart.IsNew) {
            // The new marker takes over the last icon slot and overwrites any rank icon placed
            // there just before.
            var img = icons[icons.Length - 1];
            img.enabled = true;
            img.sprite = newSprite;
            img.SetNativeSize();
        }

        UpdateJacketCover();

        // IsPickuped survives SetData, so a reused node keeps its size. Pickup also sends the new
        // chart to onPickupChange.
        if (IsPickuped) {
            Pickup();
        } else {
            RemovePickup();
        }
    }

    public void UpdateJacketCover()
    {
        // Priority, highest first: a positive jacketCover; then no label for a limit-break chart
        // over its open level; then cover 200 for a MultiPanic chart cleared at the session place
        // (default place 1); otherwise the campaign ID. An ID of zero hides the label.
        var jacketCoverID = chart.Master.CampaignId;
        if (chart.jacketCover > 0) {
            jacketCoverID = (int)(chart.jacketCover);
        }
        else if (chart.IsLevelLimitBreak && chart.IsOverOpenLevel) {
            jacketCoverID = 0;
        } else if (chart.Category == ChartCategory.MultiPanic) {
            var placeId = Player.Instance.GetSession<int>(SessionKey.LiveStagePlaceId, 1);
            if (chart.multiPanicClearStatus[placeId]) {
                jacketCoverID = 200;
            }
        }

        if (jacketCoverID != 0) {
            // The ID is zero-padded to three digits, so 7 loads music_sub_007.png.
            ResourceManager.Instance.LoadTexture(string.Format("music_sub_{0}.png", jacketCoverID.ToString("000")), tex => {
                subLabel.texture = tex;
                subLabel.enabled = true;
            });
        } else {
            subLabel.enabled = false;
        }
    }

    public override void Pickup()
    {
        size.minWidth = PickupSize;
        size.minHeight = PickupSize;
        iconContainer.SetLocalScale(1);
        scaler.SetLocalScale(1);

        // The callback runs before IsPickuped becomes true.
        onPickupChange(chart);

        IsPickuped = true;
    }

    public override void RemovePickup()
    {
        size.minWidth = DefaultSize;
        size.minHeight = DefaultSize;
        iconContainer.SetLocalScale(2f / 3);
        scaler.SetLocalScale(2f / 3);

        IsPickuped = false;
    }

    public void OnTap()
    {
        if (IsPickuped && chart.IsSelectable) {
            onDecide(chart);
        }
    }

    public void OnLongTap()
    {
        if (TutorialManager.Instance.InTutorial) {
            return;
        }
        BasePopUp<AchievePopup>.CreateInstance(popup => {
            // The popup gets an array of three zeros.
            popup.SetData(chart, new long[]{0,0,0});
            popup.Show();
        }, PopUpAlphaType.Dark);
    }

    public bool IsSameChart(ChartNode node)
    {
        // This compares MusicMaster, not the chart, so two different charts that share one
        // MusicMaster match.
        return chart.MusicMaster == node.chart.MusicMaster;
    }
}
