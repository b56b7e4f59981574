/*
 * Asks for confirmation before using a CP recovery item, and on yes calls the use-item API. On
 * success it plays a sound, copies the returned status and item count into the Player singleton,
 * calls onCorresponded, and then shows a result popup. That popup shows the item count and gauge
 * captured before the sync. The full-gauge check reads the live values after the sync, so
 * onNotFull is attached to the popup's close only while CP still differs from max.
 */
using Donuts.Network;
using NetworkModel;

/// <summary>
/// CP回復量アイテム使用確認ポップアップ
/// </summary>
public class CpRecoveryItemUseConfirmPopup : UnityEngine.MonoBehaviour
{
	protected ItemListData data;

	/// <summary>
	/// gaugeParam and maxParam read the Player singleton on every access, so their values change
	/// after useItemCorrespond.
	/// </summary>
	private long gaugeParam
	{
		get { return Donuts.Common.SingletonBase<Player>.Instance.GetCurrentCharisma(); }
	}

	private long maxParam
	{
		get { return Donuts.Common.SingletonBase<Player>.Instance.UserStatus.maxCharisma; }
	}

	public void CreateInstance(ItemListData d, System.Action onCorresponded, System.Action onNotFull = null)
	{
		data = d;
		BasePopUp<SimplePopup>.CreateInstance(delegate(SimplePopup popup)
		{
			popup.AddTitle();
			popup.AddTopInformation(MessageID.SelectItemUseConfirm, d.Master.ItemName);
			popup.AddItemUseConfirmArea(data.Master, data.CurrentItemNum, gaugeParam);
			popup.AddButton(MessageID.ButtonLabelYes, delegate
			{
				Request<ResUseItem> request = Donuts.Common.SingletonBase<Donuts.Network.ApiClient>.Instance.MakeRequest<ResUseItem>(new StringParam<long>("itemId", (long)data.Master.ItemId));
				request.OnSuccess += delegate(ResUseItem res)
				{
					SoundManager.Instance.PlaySE(SE.Up);
					// Captured before useItemCorrespond overwrites them, so the result popup can
					// show the pre-use values.
					long curItemNum = data.CurrentItemNum;
					long gaugeParamValue = gaugeParam;
					useItemCorrespond(res);
					if (onCorresponded != null)
					{
						onCorresponded();
					}
					BasePopUp<SimplePopup>.CreateInstance(delegate(SimplePopup usedPopup)
					{
						usedPopup.AddTopInformation(MessageID.ItemUseResult, data.Master.ItemName, "CP", data.Master.Effect);
						usedPopup.AddItemUseConfirmArea(data.Master, curItemNum, gaugeParamValue, true);
						usedPopup.AddButton(MessageID.ButtonLabelOK, null, MessageID.None, null, false, false, false);
						if (gaugeParam != maxParam && onNotFull != null)
						{
							usedPopup.OnClose += onNotFull;
						}
						usedPopup.Show();
					});
				};
				StartCoroutine(request.Connect());
			}, MessageID.ButtonLabelNo);
		});
	}

	private void useItemCorrespond(ResUseItem res)
	{
		Copier.CopyProperty(res.userStatus, Donuts.Common.SingletonBase<Player>.Instance.UserStatus);
		foreach (UserItem item in Donuts.Common.SingletonBase<Player>.Instance.UserItemList)
		{
			// Each matching entry is updated; if no entry matches, data's count is not refreshed.
			if (item.itemId == res.userItem.itemId)
			{
				item.SetItemNumber(res.userItem.itemNum);
				data.UpdateCurrentItemNum();
			}
		}
	}
}
