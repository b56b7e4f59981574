/*
 * Builds the ornament list from every ornament the player owns, in one of two modes. Selling mode
 * passes false and onSell to the list manager and runs the first-view check. Setting mode gives
 * each entry the target character, the slot position and the slot's current ornament, then passes
 * true and onAttach.
 */
using Donuts;
using System;
using System.Collections.Generic;
using System.Linq;

public class OrnamentSelectPopup : FlatPopup<OrnamentSelectPopup>
{
	public void SetDataForSelling(Action onSell = null)
	{
		var list = this.getChild<OrnamentSelectListManager>("List");
		var dataList = Player.Instance.UserOrnamentList.Select((p) =>
				{
					return new OrnamentListData(p, list);
				}).ToList<OrnamentListData>();
		// false selects the selling mode of MakeList, and onSell is passed through to it.
		list.MakeList(dataList, this, false, null, onSell);
		this.setCloseButton(false);

		this.setUnderAdvOrder();
		AdvPlayer.CheckFirstView(12004);
	}

	public void SetDataForSetting(long targetCharacterId, long slotPos, long slotUserOrnamentId = -1L, long slotCharacterId = 0L, Action<OrnamentListData> onAttach = null)
	{
        var list = this.getChild<OrnamentSelectListManager>("List");
		var dataList = Player.Instance.UserOrnamentList.Select((p) =>
				{
					return new OrnamentListData(p, targetCharacterId, slotUserOrnamentId, slotPos, list );
				}).ToList<OrnamentListData>();
		// true selects the setting mode, and onAttach receives the chosen entry.
		list.MakeList(dataList, this, true, onAttach);
		this.setCloseButton(false);
	}
}
