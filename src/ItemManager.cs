/*
 * Builds the item screen as a tabbed list with one tab per ItemCategory value, in enum order.
 * Start reads an optional ItemLoadParameter to choose the opening tab, defaulting to Recovery. It
 * then builds one list per category from ItemMaster rows that are not deleted and that the player
 * owns or a non-deleted ShopItemMaster row sells, sorted by Priority. It queues the list build on
 * initTask, passes the menus to initialize, wires the shop button and starts the task queue.
 * Activate switches the shown list and stores the active category as the back parameter, so
 * returning to this scene reopens that tab.
 */
using UnityEngine;
using Mellarix.Model;
using Mellarix;

using ABTask = ABAssetTaskManager;
using System;
using System.Linq;

public class ItemLoadParameter : ISceneLoadParameter
{
	public ItemCategory Category { get; private set; }

	public ItemLoadParameter(ItemCategory itemCategory)
	{
		this.Category = itemCategory;
	}
}

public class ItemManager : TabListSceneBase
{
	public class Menu : TabListMenuData
	{
		public ItemCategory Category { get; private set; }

		public override string MenuPath
		{
			// The category's integer value is padded to two digits; a category with value 3 gives
			// "item_menu_03.png".
			get { return "item_menu_" + ((int)Category).ToString("00") + ".png"; }
		}

		public Menu(ItemCategory category, int index)
		{
			this.Category = category;
			// Takes the index-th message after ItemDescriptionRecovery, so the description
			// messages must follow the category order.
			description = MessageManager.GetMessage((MessageID)((int)MessageID.ItemDescriptionRecovery + index));
		}
	}

	[SerializeField]
	ItemListManager itemListManager;

	[SerializeField]
	UnityEngine.UI.Button shopButton;

	protected override Title firstViewId
	{
		get { return Title.Item; }
	}

	void Start()
	{
		var param = SceneManager.Instance.LoadParameter as ItemLoadParameter;
		var firstCategory = (param == null) ? ItemCategory.Recovery : param.Category;

		var categories = GameUtility.GetEnumValues<ItemCategory>().ToList();
		// Max keeps the index non-negative, so a negative lookup result opens the first tab.
		var firstIndex = Mathf.Max(0, categories.FirstIndexOf(c => c == firstCategory));

		// The outer list follows the order of categories, so list N matches tab N and the node
		// index that Switch receives in Activate.
		itemListManager.SetUp(categories.Select(c =>
			MasterBase<ItemMaster>.FindAll(m => m.ItemCategory == (int)c
					&& m.DeleteFlg == (int)MasterFlag.Delete.Nondeletable
					&& (Player.Instance.UserItemList.Any(i => m.ItemId == i.itemId) || MasterBase<ShopItemMaster>.Find(i => i.ItemId == m.ItemId && i.DeleteFlg == 0) != null))
				.OrderBy(m => m.Priority)
				.Select(m => getCategoryListData(m)).ToList()
		).ToList());

		// MakeList gets initTask.Next, so the init queue moves on only once the list has been
		// built.
		initTask.Enqueue(() => itemListManager.MakeList(initTask.Next, 0, 0));

		initialize(categories.Select((c, index) => new Menu(c, index)).ToArray(), firstIndex);
		shopButton.AddTapSE();
		shopButton.onClick.AddListener(() => SceneManager.Instance.LoadScene(Scene.Shop));

		startTask();
	}

	private ItemListData getCategoryListData(ItemMaster master)
	{
		switch ((ItemCategory)master.ItemCategory)
		{
			case ItemCategory.Recovery: return ItemListData.Create<RecoveryItemListData>(master);
			case ItemCategory.ProduceItem: return ItemListData.Create<ProduceItemListData>(master);
			case ItemCategory.Ticket: return ItemListData.Create<TicketItemListData>(master);
			case ItemCategory.EventItem: return ItemListData.Create<EventItemListData>(master);
			case ItemCategory.Other: return ItemListData.Create<OtherItemListData>(master);
		}

		// A category outside these five yields a null entry in that tab's list.
		return null;
	}

	public override void Activate(TabListMenuNode node)
	{
		base.Activate(node);

		itemListManager.Switch(node.Index);

		// The cast assumes every node is an ItemMenuNode; any other node type throws here.
		var param = new ItemLoadParameter((node as ItemMenuNode).Category);
		SceneManager.Instance.ChangeBackParameter(param);
	}
}

public class ItemMenuNode : TabListMenuNode
{
	public ItemCategory Category { get; private set; }

	public override void SetData(TabListSceneBase manager, TaskQueue task, TabListMenuData data, int index)
	{
		// The cast assumes the data is an ItemManager.Menu; other data types throw a null
		// reference.
		this.Category = (data as ItemManager.Menu).Category;

		base.SetData(manager, task, data, index);
	}
}
