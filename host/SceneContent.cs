using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Host
{
	// Scene content that is not written and that the types don't say (plan.md): how many blank elements an empty
	// serialized array or list holds, plain values the code divides by, counts to or looks up, and the class a blank
	// node holds where the code casts it. A line a field ("Class.field"); never layout, positions, art or texts.
	public class SceneContent : BlankContent
	{
		// Blank elements of an empty array or list: enough for the enums and digits (0 to 9) that index most of them.
		public const int DefaultCount = 10;

		// A line a field: "Class.field", or "OwnerClass Class.field" where the class that holds it decides.
		static readonly Dictionary<string, int> counts = new Dictionary<string, int>
		{
			{ "MyPageMenu.buttons", 17 },
			// The characters besides digits that the code prints in images.
			{ "ImageString.customSprites", 8 },

			// Title, tutorial, account, login bonus, MyPage, SNS, download

			// Story map, battles, user battles, episodes

			// Idols, units, selling, library, items, presents
			// UnitEdit: three groups of three cards; a card icon's frames by LiveCardType, its rarities by rarity id.
			{ "UnitEditCardManager.groups", 3 },
			{ "UnitEditGroup.cards", 3 },
			{ "CardIcon.frameSprites", 6 },
			{ "CardIcon.raritySprites", 11 },
			// The four items of a trait (S, -, L, XL).
			{ "ItemProduceItemSelectPanel.items", 4 },
			// The normal and the carried-over present box.
			{ "PresentManager.listManagers", 2 },
			// One a Rarity value (to GoldPlusS).
			{ "CardFilterPopupManager.rarityFilters", 11 },

			// Lessons

			// Shops, coin purchase, prize shop, gacha

			// Lives and live battles

			// PvP and PerforMatch

			// Character raising, private lessons, missions

			// Event map, friends, player info, options, credits

		};

		static readonly Dictionary<string, object> values = new Dictionary<string, object>
		{
			{ "CharSpritePair.Key", " /×-+:,." },
			// Children of a row: the blank row holds one.
			{ "IconListManagerBase.childNodeNum", 1 },
			{ "GachaResultManager GachaResultManagerBase.execType", GachaExecType.Normal },
			{ "EventBoxGachaResultManager GachaResultManagerBase.execType", GachaExecType.EventBox },

			// Title, tutorial, account, login bonus, MyPage, SNS, download

			// Story map, battles, user battles, episodes

			// Idols, units, selling, library, items, presents
			// UnitEdit's save button is off until something is changed.
			{ "UnitEditManager.saveButton Selectable.m_Interactable", false },
			// The present box and UnitEdit show no message bar (their tabs have no description for one).
			{ "PresentManager TabListSceneBase.messageBar", null },
			{ "UnitEditManager TabListSceneBase.messageBar", null },

			// Lessons

			// Shops, coin purchase, prize shop, gacha

			// Lives and live battles

			// PvP and PerforMatch

			// Character raising, private lessons, missions

			// Event map, friends, player info, options, credits

		};

		// "RootClass Class.field" (the scene's or prefab's root) or "Class.field": the class that its blank holds.
		static readonly Dictionary<string, string> classes = new Dictionary<string, string>
		{
			{ "ItemManager TabListMenu.nodeBaseList", "ItemMenuNode" },
			{ "ShopManager TabListMenu.nodeBaseList", "ShopMenuNode" },
			{ "GachaManager TabListMenu.nodeBaseList", "GachaMenuNode" },
			{ "EventGachaManager TabListMenu.nodeBaseList", "GachaMenuNode" },
			{ "PresentManager TabListMenu.nodeBaseList", "PresentMenuNode" },
			{ "UnitEditManager TabListMenu.nodeBaseList", "UnitEditMenuNode" },
			{ "FriendTopManager TabListMenu.nodeBaseList", "FriendMenuNode" },

			// Title, tutorial, account, login bonus, MyPage, SNS, download

			// Story map, battles, user battles, episodes

			// Idols, units, selling, library, items, presents
			// The normal box and the carried-over one (PresentBoxSceneType), each with its rows and their presents.
			{ "PresentManager PresentManager.listManagers[0]", "PresentListManager" },
			{ "PresentManager PresentManager.listManagers[1]", "InterimPresentListManager" },
			{ "PresentListManager ListNode", "PresentParentNode" },
			{ "InterimPresentListManager ListNode", "InterimPresentParentNode" },
			{ "PresentListManager IconListChildNodeBase", "PresentNode" },
			{ "InterimPresentListManager IconListChildNodeBase", "InterimPresentNode" },

			// Lessons

			// Shops, coin purchase, prize shop, gacha

			// Lives and live battles

			// PvP and PerforMatch

			// Character raising, private lessons, missions

			// Event map, friends, player info, options, credits

		};

		// "Class.field" (or "OwnerClass Class.field"): a part that the written scene holds once and that every holder's field
		// points at: "" a part of its own, or "Class.field" the part that this field of the scene's Class holds.
		static readonly Dictionary<string, string> shared = new Dictionary<string, string>
		{
			// Title, tutorial, account, login bonus, MyPage, SNS, download

			// Story map, battles, user battles, episodes

			// Idols, units, selling, library, items, presents
			// UnitEdit: each slot opens the one card selector, whose list's cards fill its "after" panel; the selector and
			// the auto menu fill the one card panel; one toggle shows every status with the Ing effect; the compared
			// panels' counterpart is one blank panel.
			{ "UnitEditCard.cardSelector", "" },
			{ "CardIconNode.afterPanel", "UnitEditCardSelector.after" },
			{ "UnitEditCardSelector.cardManager", "UnitEditManager.cardManager" },
			{ "CardIconListManager.cardManager", "UnitEditManager.cardManager" },
			{ "UnitEditAutoMenu.cardManager", "UnitEditManager.cardManager" },
			{ "UnitEditIngToggleStatus.isIng", "" },
			{ "CardIconListManager.isIng", "" },
			{ "UnitEditComparableCardStatus.compareTarget", "" },

			// Lessons

			// Shops, coin purchase, prize shop, gacha

			// Lives and live battles

			// PvP and PerforMatch

			// Character raising, private lessons, missions

			// Event map, friends, player info, options, credits

		};

		// "Class.event" of a blank component: "Class.method" of the part beside it that the written prefab wires it to.
		static readonly Dictionary<string, string> calls = new Dictionary<string, string>
		{
			// A command or popup button's prefab: its Button's click calls the button part's OnClick.
			{ "Button.onClick", "UnitButton.OnClick" },
		};

		static readonly Assembly game = typeof(Boot).Assembly;
		static Type[] components;

		static string plain(Type type)
		{
			return type.Name.Contains('`') ? type.Name.Substring(0, type.Name.IndexOf('`')) : type.Name;
		}

		static string key(FieldInfo field)
		{
			return plain(field.DeclaringType) + "." + field.Name;
		}

		// "HolderClass.part Class.field" (a field of the blank part that HolderClass's field "part" got), "OwnerClass
		// Class.field" or "Class.field".
		static bool find<T>(Dictionary<string, T> table, FieldInfo field, Component owner, out T found)
		{
			Transform holder = owner.transform.parent == null ? null : owner.transform.parent.parent;
			foreach (var part in holder == null ? new MonoBehaviour[0] : holder.GetComponents<MonoBehaviour>())
			{
				if (table.TryGetValue(part.GetType().Name + "." + owner.gameObject.name + " " + key(field), out found))
				{
					return true;
				}
			}
			return table.TryGetValue(owner.GetType().Name + " " + key(field), out found) || table.TryGetValue(key(field), out found);
		}

		// A count the table names holds at any level; the default only within the levels that get elements.
		public override int Count(FieldInfo field, Component owner, bool deep)
		{
			int count;
			return find(counts, field, owner, out count) ? count : deep ? DefaultCount : 0;
		}

		public override string Shared(FieldInfo field, Component owner)
		{
			string with;
			return shared.TryGetValue(owner.GetType().Name + " " + key(field), out with) || shared.TryGetValue(key(field), out with) ? with : null;
		}

		public override bool TryValue(FieldInfo field, Component owner, int index, out object value)
		{
			if (!find(values, field, owner, out value))
			{
				return false;
			}
			// A text for a character field: one character an element.
			if (value is string text && field.FieldType == typeof(char))
			{
				value = text[Math.Max(index, 0) % text.Length];
			}
			return true;
		}

		public override void Wire(Component made)
		{
			foreach (var line in calls.Where(l => l.Key.StartsWith(made.GetType().Name + ".")))
			{
				string[] to = line.Value.Split('.');
				Type type = game.GetType(to[0], true);
				var part = made.GetComponents<MonoBehaviour>().FirstOrDefault(type.IsInstanceOfType);
				var call = made.GetType().GetProperty(line.Key.Split('.')[1]).GetValue(made) as UnityEngine.Events.UnityEvent;
				if (part != null && call != null)
				{
					call.AddListener((UnityEngine.Events.UnityAction)Delegate.CreateDelegate(typeof(UnityEngine.Events.UnityAction), part, to[1]));
				}
			}
		}

		// The table's class (for the field, for its element "field[i]", or for a lookup below a component), else the asked
		// one; for an abstract one, the game's only concrete class of it, or the one whose generic arguments name a
		// component that the object or one above it holds (a ListNode under a ShopScrollList: ShopNode).
		public override Type Concrete(Type type, GameObject at, FieldInfo field)
		{
			string name;
			Transform top = at.transform;
			while (top.parent != null)
			{
				top = top.parent;
			}
			var root = top.GetComponents<MonoBehaviour>().FirstOrDefault();
			if (field != null && ((root != null && (classes.TryGetValue(root.GetType().Name + " " + plain(field.DeclaringType) + "." + at.name, out name)
				|| classes.TryGetValue(root.GetType().Name + " " + key(field), out name))) || classes.TryGetValue(key(field), out name)))
			{
				return game.GetType(name, true);
			}
			// A lookup: the class that the table names for the asked one below a component of a class ("PresentListManager ListNode").
			for (Transform t = at.transform; field == null && t != null; t = t.parent)
			{
				foreach (var held in t.GetComponents<Component>())
				{
					if (classes.TryGetValue(held.GetType().Name + " " + plain(type), out name))
					{
						return game.GetType(name, true);
					}
				}
			}
			if (!type.IsAbstract)
			{
				return type;
			}
			components = components ?? game.GetTypes().Where(t => typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && !t.ContainsGenericParameters).ToArray();
			var candidates = components.Where(type.IsAssignableFrom).ToArray();
			if (candidates.Length <= 1)
			{
				return candidates.FirstOrDefault();
			}
			for (Transform t = at.transform; t != null; t = t.parent)
			{
				foreach (var held in t.GetComponents<Component>())
				{
					var fit = candidates.Where(c => genericArguments(c).Any(a => a.IsInstanceOfType(held))).ToArray();
					if (fit.Length == 1)
					{
						return fit[0];
					}
				}
			}
			return null;
		}

		static IEnumerable<Type> genericArguments(Type type)
		{
			for (Type t = type; t != null; t = t.BaseType)
			{
				if (t.IsGenericType)
				{
					foreach (var a in t.GetGenericArguments())
					{
						yield return a;
					}
				}
			}
		}
	}
}
