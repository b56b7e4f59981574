/*
 * Holds the present box screen state: the scene type, the category shown, and two list states.
 * Each list state has a sort direction and a pulldown selection per category. The constructors set
 * the defaults: Normal scene, All category, and two fresh list states.
 */
using System.Collections.Generic;
using Donuts.Network;
using Donuts.Common;
using NetworkModel;
using UnityEngine;

/// <summary>
/// プレゼントボックス状態.
/// </summary>
public class PresentBoxStatus
{
	/// <summary>
	/// コンストラクタ.
	/// </summary>
	public PresentBoxStatus()
	{
		SceneType = PresentBoxSceneType.Normal;
		Category = PresentBoxCategory.All;
		// Exactly two list states are created, and each keeps its own sort and pulldown choices.
		ListStatuses = new PresentBoxListStatus[]
		{
			new PresentBoxListStatus(),
			new PresentBoxListStatus(),
		};
	}
	/// <summary>
	/// シーン種別を取得、設定する.
	/// </summary>
	public PresentBoxSceneType SceneType { get; set; }
	/// <summary>
	/// 表示中のカテゴリを取得、設定する.
	/// </summary>
	public PresentBoxCategory Category { get; set; }
	/// <summary>
	/// リスト状態を取得、設定する.
	/// </summary>
	public PresentBoxListStatus[] ListStatuses { get; set; }
}

/// <summary>
/// プレゼントボックスリスト状態.
/// </summary>
public class PresentBoxListStatus
{
	/// <summary>
	/// コンストラクタ.
	/// </summary>
	public PresentBoxListStatus()
	{
		// Every category starts with a choice. Idol ordering defaults to date descending, and the
		// other categories start at All. IsAsc is left false, meaning descending.
		ComboTypes = new Dictionary<ComboCategory, ComboType>();
		ComboTypes.Add(ComboCategory.PresentIdolOrder, ComboType.GetDateDesc);
		ComboTypes.Add(ComboCategory.PresentIdol, ComboType.All);
		ComboTypes.Add(ComboCategory.PresentItem, ComboType.All);
		ComboTypes.Add(ComboCategory.PresentOther, ComboType.All);
	}
	/// <summary>
	/// 昇順ならtrueを返す。さもなくば、降順.
	/// </summary>
	public bool IsAsc { get; set; }
	/// <summary>
	/// プルダウンリストで上から何番目の要素が選択されているかを保持する辞書.
	/// </summary>
	public Dictionary<ComboCategory, ComboType> ComboTypes { get; private set; }
}
