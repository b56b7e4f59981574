using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Host
{
	// Scene content that is not written and that the types don't say (plan.md): how many blank elements an empty
	// serialized array or list holds, plain values the code divides by, counts to or looks up, the class a blank
	// node holds where the code casts it, parts that stand beside their holder (the code shows them while it hides the
	// holder) and references to another part of the scene. A line a field ("Class.field"); never layout, positions, art
	// or texts.
	public class SceneContent : BlankContent
	{
		// Blank elements of an empty array or list: enough for the enums and digits (0 to 9) that index most of them.
		public const int DefaultCount = 10;

		// A line a field: "Class.field", or "OwnerClass Class.field" where the class that holds it decides, or "object
		// Class.field" where the blank object's name (its holder's field) does.
		static readonly Dictionary<string, int> counts = new Dictionary<string, int>
		{
			{ "MyPageMenu.buttons", 17 },
			// The characters besides digits that the code prints in images.
			{ "ImageString.customSprites", 8 },

			// Title, tutorial, account, login bonus, MyPage, SNS, download

			// Story map, battles, user battles, episodes

			// Idols, units, selling, library, items, presents

			// Lessons

			// Shops, coin purchase, prize shop, gacha

			// Lives and live battles

			// PvP and PerforMatch
			// The event unit: three groups of three cards.
			{ "PerforMatchUnitInfo.groups", 3 },
			{ "PerforMatchUnitGroup.Cards", 3 },
			// The team battle top's menu: a panel and its button a PanelType but the rule (a popup).
			{ "PerforMatchTopMenu.panels", 4 },
			{ "PerforMatchTopMenu.panelButtons", 4 },
			// A line a team (three) on the ranking panel.
			{ "PerforMatchRankPanel.rankInfos", 3 },
			{ "PerforMatchRankPanel.points", 3 },
			// The attack choice shows the first group's three cards.
			{ "PerforMatchAttackSelectManager.unitIcons", 3 },
			// The battle's units: three groups of three cards a side.
			{ "PerforMatchBattleUnitPanel.unitGroups", 3 },
			{ "PerforMatchBattleGroup.UnitCards", 3 },
			// A round's animation: its title (one a round), the cut-ins of its three card pairs, the result.
			{ "PerforMatchBattleAnimationManager.phaseList", 3 },
			{ "PerforMatchBattleBeginningPhase.ssTitles", 3 },
			{ "PerforMatchBattleCutInPhase.ssCutins", 3 },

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

			// Lessons

			// Shops, coin purchase, prize shop, gacha

			// Lives and live battles

			// PvP and PerforMatch
			// The rival's side of the pre-live and result screens.
			{ "enemyPanel PvpPrePanel.type", 1 },
			{ "enemyPanel PvpResultPanel.type", PvpResultPanel.Type.Enemy },

			// Character raising, private lessons, missions

			// Event map, friends, player info, options, credits

		};

		// "RootClass Class.field" (the scene's or prefab's root), "object Class.field" (the blank's name: an element's
		// holds the index) or "Class.field": the class that its blank holds.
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

			// Lessons

			// Shops, coin purchase, prize shop, gacha

			// Lives and live battles

			// PvP and PerforMatch
			// The team battle top's menu panels, a PanelType each.
			{ "panels[0] PerforMatchTopMenu.panels", "PerforMatchStatusPanel" },
			{ "panels[1] PerforMatchTopMenu.panels", "PerforMatchItemPanel" },
			{ "panels[2] PerforMatchTopMenu.panels", "PerforMatchLogPanel" },
			{ "panels[3] PerforMatchTopMenu.panels", "PerforMatchRankPanel" },
			{ "phaseList[0] PerforMatchBattleAnimationManager.phaseList", "PerforMatchBattleBeginningPhase" },
			{ "phaseList[1] PerforMatchBattleAnimationManager.phaseList", "PerforMatchBattleCutInPhase" },
			{ "phaseList[2] PerforMatchBattleAnimationManager.phaseList", "PerforMatchBattleEndPhase" },

			// Character raising, private lessons, missions

			// Event map, friends, player info, options, credits

		};

		// "Class.field": its blanks stand beside the holder, not under it (parts the code shows while it hides the holder).
		static readonly HashSet<string> beside = new HashSet<string>
		{
			// Title, tutorial, account, login bonus, MyPage, SNS, download

			// Story map, battles, user battles, episodes

			// Idols, units, selling, library, items, presents

			// Lessons

			// Shops, coin purchase, prize shop, gacha

			// Lives and live battles

			// PvP and PerforMatch
			// The top shows a panel while its menu is closed.
			"PerforMatchTopMenu.panels",

			// Character raising, private lessons, missions

			// Event map, friends, player info, options, credits

		};

		// "object Class.field" or "Class.field": the scene root's field whose part the reference is (a part that refers to
		// another part of its scene).
		static readonly Dictionary<string, string> links = new Dictionary<string, string>
		{
			// Title, tutorial, account, login bonus, MyPage, SNS, download

			// Story map, battles, user battles, episodes

			// Idols, units, selling, library, items, presents

			// Lessons

			// Shops, coin purchase, prize shop, gacha

			// Lives and live battles

			// PvP and PerforMatch
			// The team battle's two sides each refer to the other; the spy scope shows the rival's.
			{ "playerUnitPanel PerforMatchBattleUnitPanel.anotherPanel", "rivalUnitPanel" },
			{ "rivalUnitPanel PerforMatchBattleUnitPanel.anotherPanel", "playerUnitPanel" },
			{ "PerforMatchBattleSpyConey.rivalPanel", "rivalUnitPanel" },
			// The event unit's panel enables the screen's decide button.
			{ "PerforMatchUnitInfo.decideBtn", "decideBtn" },

			// Character raising, private lessons, missions

			// Event map, friends, player info, options, credits

		};

		static readonly Assembly game = typeof(Boot).Assembly;
		static Type[] components;

		static string key(FieldInfo field)
		{
			string owner = field.DeclaringType.Name;
			return (owner.Contains('`') ? owner.Substring(0, owner.IndexOf('`')) : owner) + "." + field.Name;
		}

		static bool find<T>(Dictionary<string, T> table, FieldInfo field, Component owner, out T found)
		{
			return table.TryGetValue(owner.GetType().Name + " " + key(field), out found) || table.TryGetValue(owner.name + " " + key(field), out found)
				|| table.TryGetValue(key(field), out found);
		}

		public override int Count(FieldInfo field, Component owner)
		{
			int count;
			return find(counts, field, owner, out count) ? count : DefaultCount;
		}

		public override string Link(FieldInfo field, Component owner)
		{
			string name;
			return find(links, field, owner, out name) ? name : null;
		}

		public override bool Beside(FieldInfo field, Component owner)
		{
			return beside.Contains(key(field));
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

		// The table's class, else the asked one; for an abstract one, the game's only concrete class of it, or the one
		// whose generic arguments name a component that the object or one above it holds (a ListNode under a
		// ShopScrollList: ShopNode).
		public override Type Concrete(Type type, GameObject at, FieldInfo field)
		{
			string name;
			Transform top = at.transform;
			while (top.parent != null)
			{
				top = top.parent;
			}
			var root = top.GetComponents<MonoBehaviour>().FirstOrDefault();
			if (field != null && ((root != null && classes.TryGetValue(root.GetType().Name + " " + key(field), out name))
				|| classes.TryGetValue(at.name + " " + key(field), out name) || classes.TryGetValue(key(field), out name)))
			{
				return game.GetType(name, true);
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
