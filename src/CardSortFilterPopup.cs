using UnityEngine;
using UnityEngine.UI;
using Donuts;

/// <summary>
/// [共通文言] カードソート・フィルタポップアップ
/// </summary>
public class CardSortFilterPopup : BasePopUp<CardSortFilterPopup>
{
}
