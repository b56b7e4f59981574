using NetworkModel;
using UnityEngine;

/// <summary>
/// Item list of the team battle (versus event) top screen: items are used on the spot through the
/// team battle item request, and the energy gauge and the list follow the result.
/// </summary>
public class TeamBattleItemListManager : ItemListManager
{
	[SerializeField] private PerforMatchTopManager topManager;
	[SerializeField] private PerforMatchEpGauge epGauge;

	public PerforMatchEpGauge EpGauge { get { return epGauge; } }

	public void UseTeamBattleItem(ItemListData itemData)
	{
		topManager.ConnectTeamBattleItem(itemData, res =>
		{
			// The player's energy is updated first, because the gauge reads it from the player.
			Player.Instance.EventCP.UpdateForPerforMatch(res.eventCp);
			epGauge.OnUseItem(res.eventCp);
			SoundManager.Instance.PlaySE(SE.UseItem);
			UpdateItemList();
		});
	}
}
