/*
 * Shows an event box gacha's point balance, box progress and reset target, and runs the box reset
 * flow. Initialize fills in the point text and queues a texture load. The load's callback fills
 * the box counters, the target's name and image, and the reset button state. Initialize also moves
 * the given web view button under buttonGroup. Tapping reset opens a confirmation popup whose OK
 * sends the reset request. On success the panel is refreshed from the response, the old web view
 * button is destroyed, OnReset is raised, and a result popup appears. resetTargetData is shared
 * state: updateCoreInfo reads its Name, so it is set before each texture load starts.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Donuts;
using Donuts.Common;
using Donuts.Network;

public class EventGachaInfo : MonoBehaviour
{
	[SerializeField]
	private Text consumablePointText;
	[SerializeField]
	private Text loopCountText;
	[SerializeField]
	private Text boxNumText;
	[SerializeField]
	private Text boxMaxNumText;
	[SerializeField]
	private Text resetTargetName;
	[SerializeField]
	private RawImage resetTargetImage;
	[SerializeField]
	private Button resetButton;
	[SerializeField]
	private RectTransform buttonGroup;

	/// <summary>
	/// Raised after a successful reset with the response and buttonGroup, so the owner can rebuild
	/// its content and place a new web view button in that group. It is invoked without a null
	/// check, so a subscriber must exist before a reset succeeds.
	/// </summary>
	public Action<NetworkModel.ResGachaReset, RectTransform> OnReset;

	private NetworkModel.Gacha gacha;
	private RewardData resetTargetData;
	private Button webViewButton;

	public void Initialize(TaskQueue queue, NetworkModel.UserStatusForGachaMain userStatus, NetworkModel.Gacha gacha, Button webViewButton)
	{
		this.gacha = gacha;
		this.webViewButton = webViewButton;
		var eventBoxDetail = gacha.eventBoxDetail;
		// The "#,0" format groups thousands, so 12345 is shown as 12,345.
		consumablePointText.text = userStatus.consumableEventPoint.ToString("#,0");
		resetTargetData = new RewardData(eventBoxDetail.resetTargetItem);
		var textureName = resetTargetData.StandupIllustOrIconFileName;
		// The counters, name, image and reset button are filled only when the texture arrives, so
		// they appear together with the image.
		queue.EnqueueLoadTexture(textureName, (t) => updateCoreInfo(eventBoxDetail, t));
		resetButton.AddTapSE();
		resetButton.onClick.AddListener(showResetConfirmPopup);
		(webViewButton.transform as RectTransform).SetParent(buttonGroup);
	}

	private void showResetConfirmPopup()
	{
		BasePopUp<SimplePopup>.CreateInstance((popup) =>
		{
			popup.AddTitle();
			popup.AddTopInformation(MessageID.EventGachaReset);
			popup.AddButton(MessageID.ButtonLabelOK, startResetConnection);
		});
	}

	private void startResetConnection()
	{
		// The reset request carries only the gacha category saved in Initialize.
		var request = ApiClient.Instance.MakeRequest<NetworkModel.ResGachaReset>(new StringParam<long>("category", gacha.category));
		request.OnSuccess += (res) =>
		{
			// Only the first gacha in the reset response is used to refresh this panel.
			var eventBoxDetail = res.gacha[0].eventBoxDetail;
			resetTargetData = new RewardData(eventBoxDetail.resetTargetItem);
			var textureName = resetTargetData.StandupIllustOrIconFileName;
			SingletonMonoBehaviour<ResourceManager>.Instance.LoadTexture(textureName, (t) => updateCoreInfo(eventBoxDetail, t));
			// The button given to Initialize is destroyed here; the OnReset subscriber supplies
			// its replacement under buttonGroup.
			Destroy(webViewButton.gameObject);
			OnReset(res, buttonGroup);
			BasePopUp<SimplePopup>.CreateInstance((popup) =>
			{
				popup.AddTitle();
				popup.AddTopInformation(MessageID.EventGachaResetResult);
				popup.AddButton(MessageID.ButtonLabelOK);
			});
		};
		StartCoroutine(request.Connect());
	}

	private void updateCoreInfo(NetworkModel.EventBoxDetail eventBoxDetail, Texture2D resetTargetTexture)
	{
		boxNumText.text = eventBoxDetail.boxNum.ToString();
		boxMaxNumText.text = eventBoxDetail.boxMaxNum.ToString();
		loopCountText.text = eventBoxDetail.loopNum.ToString();
		resetTargetName.text = resetTargetData.Name;
		resetTargetImage.texture = resetTargetTexture;
		// Resizes the image to the texture's pixel size, so the layout follows whichever target
		// image was loaded.
		resetTargetImage.SetNativeSize();
		// Reset can be tapped only while the server reports canReset for the current box.
		resetButton.interactable = eventBoxDetail.canReset;
	}
}
