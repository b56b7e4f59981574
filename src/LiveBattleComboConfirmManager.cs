/*
 * Builds the combo list once at a fixed size in Initialize. Each master update refills the list
 * through the base class, reloads it into the manager and hides every card if the result is empty.
 */
using MiscExtension;
using UnitSelect;

public class LiveBattleComboConfirmManager : UnitComboManagerBase
{
	/// <summary> リストサイズ </summary>
	private const float ListSize = 450f;

	/// <summary> 初期化 </summary>
	public void Initialize()
	{
		makeList(ListSize);
	}

	/// <summary> マスター情報の変更 </summary>
	public override void UpdateData(CardMaster[] masters)
	{
		base.UpdateData(masters);
		manager.Reload(listData);
		if (listData.Count == 0)
		{
			cards.ForEach(c => c.gameObject.SetActive(false));
		}
	}
}
