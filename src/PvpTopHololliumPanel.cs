/*
 * Extends the PvP charger panel for the event-star gauge. Initialize wires the shop button, binds
 * the full and mini buttons to charge with 38 and 37 behind a confirm popup, and starts a
 * countdown timer from the player's remaining natural recovery time. Each timer tick recomputes
 * the shown star count from the maximum. A successful item use refreshes the player's event gauge,
 * restarts the timer from the new remaining time and shows a completion message.
 */
using UnityEngine;
using UnityEngine.UI;
using Donuts.Network;
using NetworkModel;

public class PvpTopHololliumPanel : PvpChargerBase
{
	[SerializeField]
	protected Button shopButton;
	[SerializeField]
	EventGaugeRecoveryTimer timer;

	long recoverySeconds;

	public PvpTopHololliumPanel() : base()
	{
	}

	public override void Initialize(ResPvpUserEventStatusBase status, long recoverySeconds = 0, long customStarCount = 0)
	{
		this.recoverySeconds = recoverySeconds;
		shopButton.AddTapSE();
		shopButton.onClick.AddListener(LoadShopScene);
		// Runs after recoverySeconds is stored, so that onTimerCountdown uses the interval passed
		// in here.
		base.Initialize(status, recoverySeconds);

		int naturalRecoveryTime = Player.Instance.GetRestRecoveryTime(GaugeManager.Type.Event);

		timer.OnCountdown += onTimerCountdown;
		timer.Initialize(naturalRecoveryTime, recoverySeconds);

		fullButton.onClick.AddListener(() => charge(38,
													master => CreateConfirmPopup(master.ItemName, 38)));

		miniButton.onClick.AddListener(() => charge(37,
													master => CreateConfirmPopup(master.ItemName, 37)));

		onUseItem += res =>
		{
			Player.Instance.EventCP.UpdateForPvp(res.userPvpEventStarRecoveryStatus);
			// Re-read after UpdateForPvp so the timer restarts from the refreshed gauge and not
			// from the value read during Initialize.
			naturalRecoveryTime = Player.Instance.GetRestRecoveryTime(GaugeManager.Type.Event);
			timer.UpdateRecoveryTime(naturalRecoveryTime);
			SimplePopup.OkMessageWindow(MessageID.PvpHololliumChargeComplete, null);
		};
	}

	protected override void onItemShortage(ItemMaster master)
	{
		// The item name comes first and the warning text is appended directly after it.
		var message = master.ItemName + MessageManager.GetMessage(MessageID.PvpItemShortageWarning);
		CreateWarningPopup(message);
	}

	public void CreateWarningPopup(string message)
	{
		BasePopUp<SimplePopup>.CreateInstance(popup =>
		{
			popup.AddTopInformation(message);

			popup.AddButton(MessageID.ButtonLabelPurchase, LoadShopScene, MessageID.ButtonLabelCancel);
		}, PopUpAlphaType.Light);
	}

	public void DisableChargeButton()
	{
		menu.SetActive(false);
		chargeButton.interactable = false;
	}

	/// <summary>
	/// One star is subtracted for each recovery interval still pending, rounded up. For example,
	/// max 5, recoverySeconds 600 and recoveryTime 1500 loop through 1500, 900 and 300, which gives
	/// 2.
	/// </summary>
	void onTimerCountdown(long recoveryTime)
	{
		int star = (int)status.maxEventStar;

		//残り時間が0になるまでに経過する回復回数分starを減らす
		while(recoveryTime > 0)
		{
			recoveryTime -= recoverySeconds;
			star--;
		}

		updateUserStar(star);
	}
}
