/*
 * Keeps one data list per tab and reloads the base list with the chosen tab's data. It also swaps
 * the node sprites and the warning text for that tab. SetUp must run before MakeList, LinkToTab,
 * LinkToButtonGroup or Switch, because they all index dataList.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// タブでリストを切り替えるManager
/// </summary>
public class TabListManagerBase<T, U> : ListManagerBase<T, U> where T : IListData where U : ScrollListBase<T>
{
	[SerializeField] private List<Sprite> normalSpriteList;

	[SerializeField] private List<Sprite> selectedSpriteList;

	[SerializeField] private List<Sprite> pickupSpriteList;

	[SerializeField] private List<MessageID> warningMessageIdList;

	protected List<List<T>> dataList;

	protected Vector2 position = Vector2.zero;

	/// <summary>
	/// タブの数
	/// </summary>
	public int TabCount
	{
		get { return this.dataList.Count; }
	}

	public virtual void SetUp(List<List<T>> dataList)
	{
		this.dataList = dataList;
	}

	/// <summary>
	/// タブ初期位置に応じた表示リストを作成
	/// </summary>
	public void MakeList(System.Action callback, int defaultIndex = 0, int pickupId = 0)
	{
		this.setSprites(defaultIndex);
		int pickupId1 = pickupId;
		MakeList(this.dataList[defaultIndex], callback, this.position.x, this.position.y, -1f, -1f, pickupId1);
	}

	/// <summary>
	/// タブマネージャーにリストを紐付け
	/// </summary>
	public void LinkToTab(TabManager tabManager)
	{
		for (var i = 0; i < this.dataList.Count; ++i)
		{
			// location is declared inside the loop, so each delegate switches to its own tab. The
			// tab index is used directly as a TabLocation value.
			TabLocation location = (TabLocation)i;

			if (tabManager[location] != null)
			{
				tabManager[location].AddDelegate(() =>
				{
					Switch((int)location, null);
				});
			}
		}
	}

	public void LinkToButtonGroup(List<CommandButton> group, Action<CommandButton> onSwitch)
	{
		for (var i = 0; i < group.Count; ++i)
		{
			// i is copied so that each handler captures its own index. Buttons beyond the number
			// of tabs get no handler.
			var refI = i;
			if (this.dataList.Count > refI)
			{
				var button = group[refI];
				button.ButtonTapped += () =>
				{
					Switch(refI, () =>
					{
						onSwitch(button);
					});
				};
			}
		}
	}

	/// <summary>
	/// チェンジタブ
	/// </summary>
	public virtual void Switch(int index, System.Action callback = null, bool animationFlg = true, int pickupId = 0)
	{
		this.setSprites(index);
		gameObject.SetActive(true);
		this.Reload(this.dataList[index], callback, animationFlg, pickupId);
	}

	/// <summary>
	/// 各種NodeSpriteを変更する
	/// </summary>
	private void setSprites(int index)
	{
		// A tab without its own sprite keeps whatever sprite the previous tab set; the same holds
		// for the warning message.
		this.NormalSprite = this.normalSpriteList.Count <= index ? this.NormalSprite : this.normalSpriteList[index];
		this.SelectedSprite = this.selectedSpriteList.Count <= index ? this.SelectedSprite : this.selectedSpriteList[index];
		this.PickupedSprite = this.pickupSpriteList.Count <= index ? this.PickupedSprite : this.pickupSpriteList[index];

		if (this.warningText != null && this.warningMessageIdList.Count > index)
		{
			this.warningMessageId = this.warningMessageIdList[index];
			this.warningText.text = MessageManager.GetMessage(this.warningMessageId);
		}
	}

	/// <summary>
	/// データ更新
	/// </summary>
	public void UpdateData(int index, List<T> data)
	{
		// Only replaces the stored list. The new list is shown the next time MakeList or Switch
		// selects this tab.
		this.dataList[index] = data;
	}
}
