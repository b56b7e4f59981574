/*
 * Plain flags for card-list selection: which cards may be dragged or selected and which status
 * labels show; the first four default to false, the rest to true.
 */
using UnityEngine;

public class CardListSelectConfig
{
	public bool IsDraggable;
	public bool CanSelectUseUnit;
	public bool CanSelectEventUnit;
	public bool CanSelectUseProfile;

	public bool IsMultiSelect = true;
	public bool CanSelectLevelMax = true;

	// ラベル表示設定
	public bool ShowUseUnitLabel = true;
	public bool ShowUseEventUnitLabel = true;
	public bool ShowUseProfileLabel = true;
	public bool ShowLockedLabel = true;

	// ロックしてるカードを選択できるか
	public bool CanSelectLocked = true;
}
