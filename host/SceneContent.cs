using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Host
{
	// Scene content that is not written and that the types don't say (plan.md): how many blank elements an empty
	// serialized array or list holds, plain values the code divides by, counts to or looks up, the class a blank
	// node holds where the code casts it, the templates held inactive and the parts a reference points at. A line a
	// field ("Class.field"); never layout, positions, art or texts.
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

			// Lessons

			// Shops, coin purchase, prize shop, gacha

			// Lives and live battles
			// A guest's group leaders: one a group.
			// Song select's difficulty tabs: one a Difficulty (none to panic).
			{ "SongSelectManager.difficultyButtons", 5 },
			// The multi-panic song select's place buttons: one a place of the master (three seeded).
			{ "SongSelectManager.placeButtons", 3 },
			{ "GuestListNode.icons", 3 },
			// The result's judgement counts, Perfect to Miss.
			{ "LiveStageResultScore.evaluationNumbers", 5 },
			// The live battle's difficulty buttons: easy to panic.
			{ "LiveBattleTopManager.difficultyButtons", 4 },
			// A battle side's characters: one a card of a team.
			{ "LiveBattlePlayer.characters", 3 },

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

			// Lessons

			// Shops, coin purchase, prize shop, gacha

			// Lives and live battles
			// The battle's combo effect plays every this many combos (below 50, from 50): it divides by them.
			{ "LiveBattleSkillGauge.comboEffectPlayCycles", new[] { 1, 1 } },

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

			// Lessons

			// Shops, coin purchase, prize shop, gacha

			// Lives and live battles

			// PvP and PerforMatch

			// Character raising, private lessons, missions

			// Event map, friends, player info, options, credits

		};

		// Blank objects that written content holds inactive: templates that the code copies ("Class.field").
		static readonly HashSet<string> inactive = new HashSet<string>
		{
			// Title, tutorial, account, login bonus, MyPage, SNS, download

			// Story map, battles, user battles, episodes

			// Idols, units, selling, library, items, presents

			// Lessons

			// Shops, coin purchase, prize shop, gacha

			// Lives and live battles
			// The note pool hands out inactive copies of the note template.
			"LiveStageManager.noteBase",
			// Shown when the code says: the ready prompt once both sides are in, a side's damage when the notes end.
			"LiveBattlePreparationManager.readyPanel",
			"LiveBattlePlayer.damageAnimation",
			// The battle's notes, each shown when it comes.
			"LiveBattleNoteManager.notes",
			// The point-rate popup's choice that each rate copies.
			"CpConsumeSelect.toggleBase",
			// The multi-panic top's place button that each place copies.
			"MultiPanicLiveTopManager.buttonBase",

			// PvP and PerforMatch

			// Character raising, private lessons, missions

			// Event map, friends, player info, options, credits

		};

		// "RootClass object.field": a part's reference that written content points at another part, named by the root's
		// field that holds it (the part's object is named after its field).
		static readonly Dictionary<string, string> links = new Dictionary<string, string>
		{
			// Title, tutorial, account, login bonus, MyPage, SNS, download

			// Story map, battles, user battles, episodes

			// Idols, units, selling, library, items, presents

			// Lessons

			// Shops, coin purchase, prize shop, gacha

			// Lives and live battles
			// The notes' container that the note template plays its animations from.
			{ "LiveStageManager noteBase.container", "notesContainer" },
			// The battle's two sides, each the other's enemy, judged by the note manager.
			{ "LiveBattleManager noteManager.player", "player" },
			{ "LiveBattleManager noteManager.enemy", "enemy" },
			{ "LiveBattleManager player.enemy", "enemy" },
			{ "LiveBattleManager enemy.enemy", "player" },

			// PvP and PerforMatch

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
			return table.TryGetValue(owner.GetType().Name + " " + key(field), out found) || table.TryGetValue(key(field), out found);
		}

		public override int Count(FieldInfo field, Component owner)
		{
			int count;
			return find(counts, field, owner, out count) ? count : DefaultCount;
		}

		public override bool Inactive(FieldInfo field, Component owner)
		{
			return inactive.Contains(owner.GetType().Name + " " + key(field)) || inactive.Contains(key(field));
		}

		public override string Link(Component part, FieldInfo field)
		{
			Transform top = part.transform;
			while (top.parent != null)
			{
				top = top.parent;
			}
			var root = top.GetComponents<MonoBehaviour>().FirstOrDefault();
			string linked;
			return root != null && links.TryGetValue(root.GetType().Name + " " + part.name + "." + field.Name, out linked) ? linked : null;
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
			if (field != null && ((root != null && classes.TryGetValue(root.GetType().Name + " " + key(field), out name)) || classes.TryGetValue(key(field), out name)))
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
