/*
 * Carousel node for one selectable gacha. configs is indexed by the gacha's release type and
 * supplies the frame sprite and timer colour. Open gachas show the decide button and attention
 * mark, while other types show the lock and release button. Tapping the banner of the picked-up
 * node forwards the tap to whichever of those buttons applies. Pickup refreshes the status,
 * countdown, item icon, name and held count, and rewires the release button. A confirmed release
 * sends a request; the onRelease callback then returns the updated gacha record, which replaces
 * this node's gacha before the visuals are refreshed.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Donuts;
using Donuts.Common;
using Donuts.Network;

public class GachaSelectGachaCarouselNode : ConditionalGachaCarouselNodeBase 
{
	[SerializeField]
	private ReleaseTypeConfig[] configs;
	[SerializeField]
	private Image frameImage;
	[SerializeField]
	private Button bannerButton;
	[SerializeField]
	private Button releaseButton;
	[SerializeField]
	private Button decideButton;
	[SerializeField]
	private GameObject lockBase;
	[SerializeField]
	private GameObject releaseTypeAttention;
	[SerializeField]
	private Text lockItemNameText;
	[SerializeField]
	private Text timer;
	[SerializeField]
	private Graphic[] timerTexts;

	[SerializeField]
	private RawImage statusIcon;
	[SerializeField]
	private Text statusNameText;
	[SerializeField]
	private Text statusCountText;

	private GachaSelectGachaManager selectManager;
	private NetworkModel.Gacha gacha;
	/// <summary>
	/// Supplied by the manager: it takes the end time from the release response and returns the
	/// gacha record updated to Open.
	/// </summary>
	private Func<long, NetworkModel.Gacha> onRelease;

	public void Initialize(GachaSelectGachaManager selectManager, NetworkModel.Gacha gacha, Func<long, NetworkModel.Gacha> onRelease)
	{
		this.selectManager = selectManager;
		this.gacha = gacha;
		this.onRelease = onRelease;
		Initialize(gacha.bannerPath);
		bannerButton.onClick.AddListener(() =>
		{
			// Banner taps do nothing unless this node is the one picked up in the carousel.
			if(isPickuped)
			{
				var isOpen = gacha.releaseType == (long)GachaReleaseType.Open;
				var actionButton = isOpen ? decideButton : releaseButton;
				// The tap sound is detached while the click is forwarded and reattached
				// afterwards, so the forwarded click plays no tap sound from this button.
				actionButton.RemoveTapSE();
				actionButton.onClick.Invoke();
				actionButton.AddTapSE();
			}
		});
		lockItemNameText.text = ItemMaster.GetByPK(gacha.releaseItemId).ItemName;
		onGachaStatusChange();
	}

	private void onGachaStatusChange()
	{
		// For example, a gacha with releaseType 1 uses configs[1] for its frame and timer colour.
		var config = configs[gacha.releaseType];
		var isOpen = gacha.releaseType == (long)GachaReleaseType.Open;
		frameImage.sprite = config.Frame;
		releaseTypeAttention.SetActive(isOpen);
		timerTexts.ForEach((t) => t.color = config.TimerColor);
		lockBase.gameObject.SetActive(!isOpen);
		decideButton.gameObject.SetActive(isOpen);
		releaseButton.gameObject.SetActive(!isOpen); 
	}

	public override void Pickup()
	{
		base.Pickup();
		onGachaStatusChange();
		UpdateTimer();
		SingletonMonoBehaviour<ResourceManager>.Instance.LoadTexture(gacha.releaseItemFileName, t => statusIcon.texture = t);
		statusNameText.text = ItemMaster.GetByPK(gacha.releaseItemId).ItemName;
		statusCountText.text = SingletonBase<Player>.Instance.GetItemNum(gacha.releaseItemId).ToString();
		// Clearing first keeps a single releaseGacha listener however many times this node is
		// picked up.
		releaseButton.onClick.RemoveAllListeners();
		releaseButton.onClick.AddListener(releaseGacha);
		releaseButton.AddTapSE();
	}

	public void UpdateTimer()
	{
		// Clamped at zero so an expired gacha shows a zero countdown instead of a negative one.
		var time = Math.Max(0, gacha.endTime - Utility.GetUnixTime());
		// The countdown runs on the shared manager, so stopping its coroutines ends the previous
		// node's countdown and only the picked-up node's timer keeps updating.
		selectManager.StopAllCoroutines();
		selectManager.StartCoroutine(GameUtility.UpdateTimer(time, (t) =>
		{
			timer.text = GameUtility.UnixTimeToFormattedTime(t, "{0:D2}:{1:D2}:{2:D2}");	
		}));
	}

	private void releaseGacha()
	{
		var itemName = ItemMaster.GetByPK(gacha.releaseItemId).ItemName;
		// Any release type other than Openable is treated as not having enough of the release
		// item.
		if(gacha.releaseType != (long)GachaReleaseType.Openable)
		{
			var message = MessageManager.GetMessage(MessageID.ItemShortage, itemName);
			BasePopUp<LegoPopup>.CreateInstance((popup) =>
			{
				popup.UpdateTitle(MessageID.ButtonLabelConfirm);
				popup.AddText(message);
				popup.AddButton("OK", null, SE.ButtonTap);
			});
		}
		else
		{			
			BasePopUp<SimplePopup>.CreateInstance((popup) =>
			{
				var gachaName = gacha.gachaDetails.First().gachaName;
				popup.AddTopInformation(MessageID.GachaReleaseConfirm, itemName, gachaName);
				// The before value is the held count and the after value subtracts releaseItemNum;
				// for example, holding 5 with a cost of 3 shows 5 then 2.
				popup.AddBeforeAfterArea(PopupPartBeforeAfter.Type.Num, SingletonBase<Player>.Instance.GetItemNum(gacha.releaseItemId), SingletonBase<Player>.Instance.GetItemNum(gacha.releaseItemId) - gacha.releaseItemNum, itemName);
				popup.AddButton(MessageID.ButtonLabelYes, () => 
				{ 
					var request = ApiClient.Instance.MakeRequest<NetworkModel.ResGachaCharaLimitedRelease>(new StringParam<long>("itemId", gacha.releaseItemId));
					request.OnSuccess += (res) =>
					{
						// The returned record is Open and carries the new end time, so the refresh
						// below switches to the Open config and buttons.
						gacha = onRelease(res.endTime);
						SingletonBase<Player>.Instance.UpdateItem(res.userItem.itemId, res.userItem.itemNum);
						onGachaStatusChange();
						UpdateTimer();
						SimplePopup.OkMessageWindow(MessageID.GachaReleaseResult);
					};
					StartCoroutine(request.Connect());
				}, MessageID.ButtonLabelNo);
			});
		}
	}

	[Serializable]
	private class ReleaseTypeConfig
	{
		[SerializeField]
		public Sprite Frame;
		[SerializeField]
		public Color32 TimerColor;
	}
}
