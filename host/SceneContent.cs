using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Host
{
	// Scene content that is not written and that the types don't say (plan.md): how many blank elements an empty
	// serialized array or list holds, plain values the code divides by, counts to or looks up, the class a blank
	// node holds where the code casts it, the parts held hidden, the parts a reference points at, where a part sits,
	// and the button clicks that written content wires. A line a field ("Class.field"); never layout, positions, art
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
			// MyPage's lesson ticket popup: a node a ticket it lists (LessonTicketPopupManager.LessonTicketIds).
			{ "LessonTicketPopupManager.ticketNodes", 2 },
			// "Object Type": blank parts that a lookup of many finds. Title's transfer popup: the code and the password.
			{ "Inherit InputFieldEvent", 2 },
			// MyPage's information popup: a row a news (the server sends four at most) and its "see more".
			{ "NewInformationPopup Button", 5 },

			// Story map, battles, user battles, episodes
			// One a MapType value (Auto 0 to Legend 4).
			{ "MapButtons.buttons", 5 },
			// A story node a story of the area shown (the seed's areas hold one).
			{ "AreaListPopupStorySelect.nodes", 1 },
			// One a collection item of the set shown (the seed's sets hold two).
			{ "CollectItemsPanel.itemInfoList", 2 },
			// One an EpisodeCategory.
			{ "EpisodeTopManager.banners", 3 },
			// One a character segment (IngCharacterSelectFilter.Segment, 1 to 4).
			{ "EpisodeSearchPopup.toggles", 5 },
			{ "EpisodeSearchPopup.toggleLabels", 5 },
			{ "EpisodeSearchPopup.toggleContents", 5 },
			// The episode list's filters: one an EpisodeToggle.Type (Closed, New, All).
			{ "EpisodeToggle.buttons", 3 },
			// A locked episode's release mark: one a release type, an item's by its id (the episode keys, 43 and 55).
			{ "EpisodeNode.releaseConditionSprites", 56 },
			// The story player's skip, fast-forward, auto and log buttons, and a menu sprite a MenuButtonState.
			{ "AdvControlButtonManager.buttons", 4 },
			{ "AdvControlButtonManager.sprites", 3 },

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
			// One a frame of its end-frame tables (BackCardEndFrames, ShowEndFrames).
			{ "ScoutCaravanManager.backCards", 5 },
			{ "ScoutCaravanManager.shows", 2 },
			// A prize's holdings panel: one a RewardType value (to Random, 15).
			{ "PrizeNodeCommonData.possessionsPanels", 16 },

			// Lives and live battles
			// Song select's difficulty tabs: one a Difficulty (none to panic).
			{ "SongSelectManager.difficultyButtons", 5 },
			// The multi-panic song select's place buttons: one a place of the master (three seeded).
			{ "SongSelectManager.placeButtons", 3 },
			// The panic tune menu: a node a tune of the master (m_nnlive_panic: three seeded).
			{ "SelectablePanicTuneMenu.nodes", 3 },
			// A guest's group leaders: one a group.
			{ "GuestListNode.icons", 3 },
			// The result's judgement counts, Perfect to Miss.
			{ "LiveStageResultScore.evaluationNumbers", 5 },
			// The achievement popup's rows, one an achievement type, are its children by index (in the blank popup the
			// Name and Close it looked up first, then a blank Child2): an item a rank of the seed's live rewards (two).
			{ "Name AchieveItem", 2 }, { "Close AchieveItem", 2 }, { "Child2 AchieveItem", 2 },
			// The live battle's difficulty buttons: easy to panic.
			{ "LiveBattleTopManager.difficultyButtons", 4 },
			// A battle side's characters: one a card of a team.
			{ "LiveBattlePlayer.characters", 3 },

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
			// A button and a mark a lesson difficulty (PrivateLessonDifficulty, 1 to 3).
			{ "PrivateLessonSelect.difficultyButtons", 3 },
			{ "PrivateLessonSelect.triangles", 3 },
			// A toggle and a label a segment (IngCharacterSelectFilter.Segment, 1 to 4).
			{ "IngCharacterSelectFilter.buttons", 4 },
			{ "IngCharacterSelectFilter.labels", 4 },

			// Event map, friends, player info, options, credits
			{ "FriendRelationButton.settings", 4 },
			// The friend tab's lists: one a RelationType (slot 0 stands for none).
			{ "FriendManager.toggles", 4 },
			{ "FriendManager.toggleLabels", 4 },
			{ "OptionItemSimpleButtons.buttons", 2 },
			{ "FriendTopManager TabListMenu.nodeBaseList", 1 },
			{ "FriendMenuNode.settings", 3 },
			// The event's team rankings: a panel a team; the event end's panels, its character and rank, then the teams.
			{ "JackTeamRankingPanel.panels", 3 },
			{ "JackEventEndAnimation.panels", 2 },

		};

		static readonly Dictionary<string, object> values = new Dictionary<string, object>
		{
			{ "CharSpritePair.Key", " /×-+:,." },
			// Children of a row: the blank row holds one.
			{ "IconListManagerBase.childNodeNum", 1 },
			{ "GachaResultManager GachaResultManagerBase.execType", GachaExecType.Normal },
			{ "EventBoxGachaResultManager GachaResultManagerBase.execType", GachaExecType.EventBox },

			// Title, tutorial, account, login bonus, MyPage, SNS, download
			// The download screen's characters (the tutorial's pick): one the master knows.
			{ "DownloadCharaPanel Data.CharacterId", 1 },
			// What MyPage's coin popup's free coin list says empty.
			{ "CoinLimitListManager ListManagerBase.warningMessageId", MessageID.NoFreeCoinWarning },

			// Story map, battles, user battles, episodes
			// A battle number's first digit, whose end calls back once every digit has been shown (a frame each), plays on.
			{ "BattleSpriteString.spriteList[0] SsAnimation.EndFrame", 10 },
			// What an empty list says: the battle result's rewards, the battle log, the recovery items.
			{ "RewardItemListManager ListManagerBase.warningMessageId", MessageID.NoRewardWaring },
			{ "BattleLogListManager ListManagerBase.warningMessageId", MessageID.NoBattleLogWarning },
			{ "PopupItemListManager ListManagerBase.warningMessageId", MessageID.NoItemWarnning },
			// The episode search lists each segment's idols: its toggles start on.
			{ "EpisodeSearchPopup.toggles Toggle.m_IsOn", true },
			// The story player's text window opens and closes when a page asks (AdvPerformer plays its clips).
			{ "textWindowAnimation SsSprite.PlayAtStart", false },
			{ "textWindowCloseAnimation SsSprite.PlayAtStart", false },

			// Idols, units, selling, library, items, presents
			// UnitEdit's save buttons are off until something is changed.
			{ "UnitEditManager.saveButton Selectable.m_Interactable", false },
			{ "UnitEditManager.saveBackButton Selectable.m_Interactable", false },
			// The present box and UnitEdit show no message bar (their tabs have no description for one).
			{ "PresentManager TabListSceneBase.messageBar", null },
			{ "UnitEditManager TabListSceneBase.messageBar", null },
			// What an empty list says: an item tab (one an ItemCategory), a present box, a unit's combos.
			{ "ItemListManager TabListManagerBase.warningMessageIdList", Enumerable.Repeat(MessageID.NoItemWarnning, 5).ToList() },
			{ "PresentListManager ListManagerBase.warningMessageId", MessageID.NoPresentWarning },
			{ "InterimPresentListManager ListManagerBase.warningMessageId", MessageID.NoPresentWarning },
			{ "ComboListManager ListManagerBase.warningMessageId", MessageID.NoComboWarning },
			// A text alert (the card picker's "already in the unit") stays shown for this many seconds, then fades.
			{ "TextAlert.showTime", 2f },
			// The type change's button effect plays when the server has answered (TypeChangeManager replays it).
			{ "buttonAnimation SsSprite.PlayAtStart", false },

			// Lessons
			// The result animation of a group lesson: its last phase (Sparkle) is frame 200; the partner cards' clips (and
			// its parts') take 120 frames: at 90% of the last one the base jumps to its Fade phase (frame 120).
			{ "basic SsAnimation.EndFrame", 200 },
			{ "GroupLessonResultManager SsAnimation.EndFrame", 120 },
			// What the group lesson's partner list says with no partner.
			{ "IdolPartnerListManager ListManagerBase.warningMessageId", MessageID.NoCardWarning },
			// The special lesson's right panel picks the material (SpecialLessonIdolPanel.Type.Partner).
			{ "partnerPanel SpecialLessonIdolPanel.type", 1 },
			// The special lesson's result animation waits for the scene's load to end (SpecialLessonResultManager plays it).
			{ "ssSpecialLesson SsSprite.PlayAtStart", false },
			// The special lesson's result animation: 150 frames (5 seconds) to its end.
			{ "ssSpecialLesson SsAnimation.EndFrame", 150 },

			// Shops, coin purchase, prize shop, gacha

			// Lives and live battles
			// A percentage's digits change their look past each band's border (the multi-panic result's satisfaction): one to 100.
			{ "LiveStageResultNumberAnimation Data.Border", 100 },
			// The battle's combo effect plays every this many combos (below 50, from 50): it divides by them.
			{ "LiveBattleSkillGauge.comboEffectPlayCycles", new[] { 1, 1 } },

			// PvP and PerforMatch
			// The rival's side of the pre-live and result screens.
			{ "enemyPanel PvpPrePanel.type", 1 },
			{ "enemyPanel PvpResultPanel.type", PvpResultPanel.Type.Enemy },
			// The pre-live's star buttons are off until the code enables one a star held.
			{ "PvpPreLiveHololliumPanel.hololliumButtons Selectable.m_Interactable", false },
			// What the team battle's empty attack log says.
			{ "AttackLogListManager ListManagerBase.warningMessageId", MessageID.NoBattleLogWarning },

			// Character raising, private lessons, missions
			// The character select's grid: a row holds every character (the list makes the nodes of the rows in view).
			{ "IngCharacterSelectListManager.grid GridLayoutGroup.m_ConstraintCount", 9 },
			// Only a character's node has a detail panel (IngHomeCharacterDetailNode): the others hold none.
			{ "IngHomeMailNode IngHomeBottomMenuNodeBase.detailNodeBase", null },
			{ "IngHomeScheduleNode IngHomeBottomMenuNodeBase.detailNodeBase", null },
			{ "IngHomeBottomMenuNodeBase IngHomeBottomMenuNodeBase.detailNodeBase", null },

			// Event map, friends, player info, options, credits
			// The site popup's graphs: one a team, at the team's id.
			{ "JackGraphManager.teams[1] JackGraph.teamId", 1 },
			{ "JackGraphManager.teams[2] JackGraph.teamId", 2 },
			{ "JackGraphManager.teams[3] JackGraph.teamId", 3 },
			// The site's team names in their colours: one a team (none, red, blue, yellow).
			{ "JackGraphManager.jackTextColors", new[] { "#ffffff", "#ff0000", "#0000ff", "#ffff00" } },
			// A friend list outside the friend tab (the search's, the profile node's) updates its rows in place.
			{ "searchListManager FriendListManager.manager", null },
			{ "PlayerInfoManager FriendListManager.manager", null },
			// A friend's relation button: what a tap does, one a RelationType.
			{ "FriendRelationButton FriendRelationSetting.Callback", new Calls("CreateRequest", "RemoveFriend", "CancelRequest", "SelectPermitOrReject") },
			// The friend screen shows no message bar (its circle tabs have no description for one).
			{ "FriendTopManager TabListSceneBase.messageBar", null },
			// What an empty list says: the friends (and requests), the search's, the greetings.
			{ "FriendListManager ListManagerBase.warningMessageId", MessageID.NoFriendWarning },
			{ "FriendTopManager.searchListManager ListManagerBase.warningMessageId", MessageID.NoFriendSearchWarning },
			{ "CommentListManager ListManagerBase.warningMessageId", MessageID.NoGreetingWarning },

		};

		// The new-design screens' headers (NewReturner): the scene's root class and the buttons its header shows (the
		// boot scene's Returner is off there). A screen that leads on by its own buttons (a live, a battle, a result)
		// has none; the team battle top and the panic tune set their back's action (the panic tune's roulette hides it);
		// the credits, reached from the title, lead back to it.
		static readonly Dictionary<string, string> headers = new Dictionary<string, string>
		{
			{ "MapManager", "BackButton MyPageButton" }, { "PreBossManager", "BackButton MyPageButton" },
			{ "EpisodeTopManager", "BackButton MyPageButton" }, { "PresentManager", "BackButton MyPageButton" },
			{ "ItemManager", "BackButton MyPageButton" }, { "PlayerInfoManager", "BackButton MyPageButton" },
			{ "ProduceLessonManager", "BackButton MyPageButton" }, { "ShopManager", "BackButton MyPageButton" },
			{ "PrizeShopManager", "BackButton MyPageButton" }, { "GachaManager", "BackButton MyPageButton" },
			{ "EventGachaManager", "BackButton MyPageButton" },
			// The draw's result: its MyPage button ends the tutorial (GachaResultManager takes the header's over).
			{ "GachaResultManager", "BackButton MyPageButton MyPageButtonInTutorial" },
			{ "LiveSelectManager", "BackButton MyPageButton" }, { "SongSelectManager", "BackButton MyPageButton" },
			{ "GuestSelectManager", "BackButton MyPageButton" }, { "LiveStageUnitSelectManager", "BackButton MyPageButton" },
			{ "MultiPanicLiveTopManager", "BackButton MyPageButton" }, { "CardLimitedLiveTopManager", "BackButton MyPageButton" },
			{ "LiveBattleTopManager", "BackButton MyPageButton" }, { "LiveBattlePreparationManager", "BackButton MyPageButton" },
			{ "NextNumberLivePanicTuneManager", "BackButton" },
			{ "PerforMatchEntryManager", "BackButton MyPageButton" }, { "PerforMatchTeamSelectManager", "BackButton MyPageButton" },
			{ "PerforMatchUnitManager", "BackButton MyPageButton" }, { "PerforMatchAttackSelectManager", "BackButton MyPageButton" },
			{ "PerforMatchTopManager", "BackButton MyPageButton" },
			{ "CharacterDetailManager", "BackButton MyPageButton" }, { "IngCharacterSelectManager", "BackButton MyPageButton" },
			{ "MissionManager", "BackButton MyPageButton" }, { "JackTopManager", "BackButton MyPageButton" },
			{ "JackCharacterSelectManager", "BackButton MyPageButton" }, { "JackMapManager", "BackButton MyPageButton" },
			{ "JackBattlePreparationManager", "BackButton MyPageButton" }, { "FriendTopManager", "BackButton MyPageButton" },
			{ "SNSSyncManager", "BackButton MyPageButton" }, { "CreditManager", "BackButton" },
		};

		static SceneContent()
		{
			foreach (var header in headers)
			{
				foreach (var button in header.Value.Split(' '))
				{
					values.Add(header.Key + " NewReturner.show" + button, true);
				}
			}
		}

		// A values line for an event field: the methods of the part holding it that written content wires it to (for an
		// array's elements, one a name in their order).
		class Calls
		{
			public readonly string[] Methods;

			public Calls(params string[] methods)
			{
				Methods = methods;
			}
		}

		// "Class.field" -> the field of the same class whose object holds its blank part(s) in written content.
		static readonly Dictionary<string, string> holders = new Dictionary<string, string>
		{
			// The option panels sit in the option view.
			{ "OptionManager.groups", "view" },
			// A text alert's text sits in its frame (hidden with it).
			{ "TextAlert.warningText", "frameRectTrans" },
			// A friend tab's parts sit in its content (shown while its tab is picked).
			{ "FriendManager.listManager", "content" }, { "FriendManager.toggles", "content" }, { "FriendManager.toggleLabels", "content" },
			{ "FriendManager.friendCounts", "content" }, { "FriendManager.maxFriendCounts", "content" },
			{ "FriendSearchManager.listManager", "content" }, { "FriendSearchManager.inputField", "content" },
			{ "FriendSearchManager.searchButton", "content" }, { "FriendSearchManager.playerIdText", "content" },
			{ "FriendCommentManager.listManager", "content" },
			// A dormitory row's buy button sits on the cover of a dormitory not bought yet.
			{ "DormitoryListNode.buyButton", "cover" },
			// The next-number result's point rates sit on their bases (shown above a rate of 1).
			{ "LiveStageResultNextNumber.livePointGetRate", "livePointGetRateBase" },
			{ "LiveStageResultNextNumber.eventPointGetRate", "eventPointGetRateBase" },
		};

		public override string Holder(FieldInfo field, Component owner)
		{
			string holder;
			return find(holders, field, owner, out holder) ? holder : null;
		}

		// Events that written content connects on a part: class -> its method that a click on the Button of its object
		// calls (a command or canvas button's prefab wires its Button to OnClick).
		static readonly Dictionary<string, string> clicks = new Dictionary<string, string>
		{
			{ "UnitButton", "OnClick" },
		};

		// "Class.field": toggles that written content puts in one group (one on at a time).
		static readonly HashSet<string> toggleGroups = new HashSet<string>
		{
			"IngCharacterSelectFilter.buttons",
		};

		public override void Wire(Component part)
		{
			// A copy of a part holds its own calls (copies of events are not wired to the copy): its event fields, and
			// those of its elements, that the values wire.
			foreach (var f in part.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
			{
				var toggles = f.GetValue(part) as UnityEngine.UI.Toggle[];
				if (toggles != null && toggles.Length > 0 && toggleGroups.Contains(key(f)))
				{
					var group = toggles[0].transform.parent.gameObject.AddComponent<UnityEngine.UI.ToggleGroup>();
					toggles.ToList().ForEach(t => t.group = group);
				}
				var elements = f.GetValue(part) as System.Collections.IList;
				var elementType = elements == null || !f.FieldType.IsArray ? null : f.FieldType.GetElementType();
				for (int i = 0; elementType != null && !elementType.IsValueType && i < elements.Count; i++)
				{
					foreach (var ef in elementType.GetFields().Where(e => e.FieldType == typeof(UnityEngine.Events.UnityEvent)))
					{
						object wired;
						if (elements[i] != null && TryValue(ef, part, i, out wired) && wired is UnityEngine.Events.UnityEvent)
						{
							ef.SetValue(elements[i], wired);
						}
					}
				}
			}
			for (Type t = part.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				string method;
				if (clicks.TryGetValue(t.Name, out method))
				{
					var call = t.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
					part.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(() => call.Invoke(part, null));
					return;
				}
			}
		}

		// "Class.field" or "OwnerClass Class.field": its blank object (each blank element) starts hidden, as a part that
		// the code shows itself stands in the written scene.
		static readonly HashSet<string> hidden = new HashSet<string>
		{
			// The header's buttons, each shown by NewReturner where its scene shows it.
			"NewReturner.backButton", "NewReturner.myPageButton", "NewReturner.ingHomeButton", "NewReturner.ingHomeLockButton",

			// Title, tutorial, account, login bonus, MyPage, SNS, download
			// MyPage's beginner mission button and balloons: shown by their manager while a mission is given.
			"BeginnerMissionManager.beginnerMissionButton", "BeginnerMissionManager.balloon", "BeginnerMissionManager.balloonSmall",

			// Story map, battles, user battles, episodes
			// The battle's phases: each shown by the manager in its turn.
			"BattleManager.battlePhaseList",
			// The breadcrumb that the episode list's trail copies.
			"BreadCrumbsManager.crumbBase",
			// The end phase's win and loss: the phase shows the one the battle ended with.
			"BattleEndPhase.ssBattleEndWin", "BattleEndPhase.ssBattleEndLose",
			// A battle side's type marks, combo cut-in, texts and effect and skill cut-ins: each shown when it plays.
			"Battler.ssMatchType", "Battler.ssAdvantageType", "Battler.ssComboCutin", "Battler.ssComboText", "Battler.ssComboEffect",
			"Battler.ssMemberSkillCutin", "Battler.ssLeaderSkillCutin", "Battler.memberSkillName",

			// Idols, units, selling, library, items, presents
			// UnitEdit's card selector shows its back button while it is open.
			"UnitEditCardSelector.backButton",
			// UnitEdit's combo list (with its empty list's warning), shown by its show button.
			"UnitEditComboManager UnitComboManagerBase.manager",
			// The type change's effect and its skip button, shown once the server has answered.
			"TypeChangeManager.mainAnimation", "TypeChangeManager.frontButton",

			// Lessons
			// The group lesson result's fade, level-up, arrow (its end fills the rows) and sparkle come on at their frames.
			"GroupLessonResultManager.fade", "GroupLessonResultManager.levelUp", "GroupLessonResultManager.levelUpBack",
			"GroupLessonResultManager.baseArrow", "GroupLessonResultManager.sparkleIn", "GroupLessonResultManager.sparkleLoop",

			// Shops, coin purchase, prize shop, gacha
			// The draw screens' MyPage button: the header's, shown by it (or by the tutorial's step).
			"GachaManager.mypageButton",
			// The draw's sprites: each shown (and so played) by the code in its turn.
			"ScoutCaravanManager.shows", "ScoutCaravanManager.backCards", "ScoutCaravanManager.cards", "ScoutCaravanManager.star",
			"SeventhAuditionManager.silver", "SeventhAuditionManager.gold", "SeventhAuditionManager.platinum",
			"SeventhAuditionAnimation.onceAnimes", "SeventhAuditionAnimation.lights", "SeventhAuditionAnimation.cards",
			// The gacha pickers' carousel node that each choice copies.
			"ConditionalGachaManagerBase.nodeBase",
			// A prize's holdings panels: the one of its reward type is shown.
			"PrizeNodeCommonData.possessionsPanels",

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
			// The home's bottom menu nodes and stickies (templates the code copies or adds), its training menu's entries
			// (shown by the menu button), the lesson popup's and character list's node templates, the lessons' note, line
			// and window templates, marks and rank badges (shown in turn), the slot template, the result's phases' parts
			// and tap prompt.
			"IngHomeBottomMenuManager.charNode", "IngHomeBottomMenuManager.mailNode", "IngHomeBottomMenuManager.scheduleNode",
			"IngHomeBottomMenuManager.dummyNode", "IngHomeBottomMenuNodeBase.detailNodeBase", "IngHomeStickyManager.nodeBase",
			"IngHomeTrainingMenu.outside", "IngHomeTrainingMenu.charListMenu", "IngHomeTrainingMenu.ornamentButton",
			"IngHomeTrainingMenu.mailMenu", "PrivateLessonSelect.nodeBase", "IngCharacterSelectListManager LayoutGroupListManager.nodeBase",
			"PrivateLessonGame01NoteManager.gameObjectNote", "PrivateLessonGame01VerticalLineManager.gameObjectVerticalLine",
			"PrivateLessonGame01VerticalLineManager.gameObjectVerticalLineGoalLine", "PrivateLessonGame01VerticalLineManager.gameObjectStartLine",
			"PrivateLessonGame03CommandWindowManager.gameObjectWindow", "PrivateLessonGame03CommandWindow.gameObjectDirections",
			"PrivateLessonGameScoreGauge.gameObjectRanks", "OrnamentSlotManager.nodeBase",
			"PrivateLessonResultManager.tensionUp", "PrivateLessonResultManager.expUp", "PrivateLessonResultManager.tapToNextLabel",
			"PrivateLessonResultManager.tapToNextButton", "PrivateLessonResultManager.tensionAnimation",
			"PrivateLessonResultManager.ingTotalLevelUpAnimation",
			// The mail menu's node and filter tab templates.
			"IngMailListManager LayoutGroupListManager.nodeBase", "IngMailListManager.menuNodeBase",

			// Event map, friends, player info, options, credits
			// The battle gimmick menu's item that each gimmick copies.
			"JackBattleGimmickButtonGroup.itemNodeBase",
			// The round end's and the event end's next button (shown when their clips end), the event end's panels (shown
			// in turn) and its rank (the one that fits).
			"JackRoundEndAnimation.tapToNext", "JackEventEndAnimation.tapToNext", "JackEventEndAnimation.panels",
			"JackEventEndAnimation.rankImage", "JackEventEndAnimation.rankContainer", "JackEventEndAnimation.outRanking",

		};

		public override bool Hidden(FieldInfo field, Component owner)
		{
			return hidden.Contains(owner.GetType().Name + " " + key(field)) || hidden.Contains(key(field));
		}

		// A "Class.field.targetGraphic" line of the classes: the graphic of a blank button of that field.
		public override Type Graphic(FieldInfo field)
		{
			string name;
			return classes.TryGetValue(key(field) + ".targetGraphic", out name) ? typeof(GameObject).Assembly.GetType(name, true) : null;
		}

		// "RootClass Class.field" (the scene's or prefab's root), "object Class.field" (the blank's name: an element's
		// holds the index) or "Class.field": the class that its blank holds (for an array, one a name in the elements'
		// order; "" none: the reference stays empty).
		static readonly Dictionary<string, string> classes = new Dictionary<string, string>
		{
			{ "ItemManager TabListMenu.nodeBaseList", "ItemMenuNode" },
			{ "ShopManager TabListMenu.nodeBaseList", "ShopMenuNode" },
			{ "GachaManager TabListMenu.nodeBaseList", "GachaMenuNode" },
			{ "EventGachaManager TabListMenu.nodeBaseList", "GachaMenuNode" },
			{ "PresentManager TabListMenu.nodeBaseList", "PresentMenuNode" },
			{ "UnitEditManager TabListMenu.nodeBaseList", "UnitEditMenuNode" },
			{ "FriendTopManager TabListMenu.nodeBaseList", "FriendMenuNode" },
			// A toggle is in no group unless the parts table says which it joins.
			{ "Toggle.m_Group", "" },

			// Title, tutorial, account, login bonus, MyPage, SNS, download

			// Story map, battles, user battles, episodes
			// The battle's phases in the order they play.
			{ "BattleManager.battlePhaseList", "BattleBeginningPhase BattleVsPhase BattleCountdownPhase BattleComboPhase BattleTurnPhase BattleEndPhase CollectItemPhase" },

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
			{ "GachaResultManager TabListMenu.nodeBaseList", "GachaMenuNode" },
			{ "EventBoxGachaResultManager TabListMenu.nodeBaseList", "GachaMenuNode" },
			// A gacha tab's conditional buttons, one a ConditionalGachaInfo.conditionType: a card picked, a scout picked.
			{ "GachaMenuNode.conditionalButtons", "GachaSelectCardButton GachaSelectGachaButton" },
			// A prize's holdings panels: none for a random prize (RewardType.Random), whose panel the code skips.
			{ "possessionsPanels[15] PrizeNodeCommonData.possessionsPanels", "" },
			// The pickers that those buttons load.
			{ "GachaSelectCard ConditionalGachaManagerBase", "GachaSelectCardManager" },
			{ "GachaSelectGacha ConditionalGachaManagerBase", "GachaSelectGachaManager" },
			{ "GachaSelectCardManager ConditionalGachaManagerBase.nodeBase", "GachaSelectCardCarouselNode" },
			{ "GachaSelectGachaManager ConditionalGachaManagerBase.nodeBase", "GachaSelectGachaCarouselNode" },
			// "Class.field.targetGraphic": the graphic that a blank button of that field shows.
			{ "GachaLikeSceneBase.banner.targetGraphic", "UnityEngine.UI.RawImage" },

			// Lives and live battles
			// The live result's event parts, one a LiveStageResultManager.EventType (None's is never shown).
			{ "LiveStageResultManager.events", "LiveStageResultPart LiveStageResultNextNumber LiveStageResultMultiPanic LiveStageResultCardLimited" },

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
			// The event end's team ranking shows the totals alone (no round's points before and won).
			{ "JackEventEndAnimation TeamPanel.PrevPoint", "" },
			// A friend list outside the friend tab (the search's, the profile's) sits in no FriendManager.
			{ "FriendScrollList FriendManager", "" },
			// One panel an OptionCategory, in its order.
			{ "OptionManager.groups", "OptionGamePanel OptionSoundPanel OptionLiveStagePanel OptionNotificationPanel" },
			// A friend tab's content a FriendTopManager.Type.
			{ "Setting.ContentManager", "FriendManager FriendSearchManager FriendCommentManager" },

		};

		// "RootClass Class.field" or "Class.field": the part that written content points it at, which something else keeps
		// too: "field" (the part that field of a holder above keeps), "Class.field" (the part that field of that Class in
		// the same scene keeps), "" (one part that every holder of the field shares), ":other" (the one that field "other" shares).
		static readonly Dictionary<string, string> parts = new Dictionary<string, string>
		{
			// Title, tutorial, account, login bonus, MyPage, SNS, download
			// The unit edit's tutorial fills the screen's card panel and lifts the screen's save-and-back button above its
			// layer.
			{ "UnitEditTutorial.cardManager", "UnitEditManager.cardManager" },
			{ "UnitEditTutorial.saveAndBackButton", "UnitEditManager.saveBackButton" },
			// The beginner mission's level-up shows on MyPage's status.
			{ "BeginnerMissionManager.mypageStatus", "MyPageManager.status" },

			// Story map, battles, user battles, episodes
			// The battle's phases show one player and one enemy, each the other's opponent.
			{ "BattlePhase.battlePlayer", "" },
			{ "BattlePhase.battleEnemy", "" },
			{ "battlePlayer Battler.opponent", ":battleEnemy" },
			{ "battleEnemy Battler.opponent", ":battlePlayer" },
			// The turns wait for the team change that the battlers play.
			{ "BattleTurnPhase.ssChangeTeam", "Battler.ssChangeTeam" },
			// The episode list's breadcrumbs are the scene's trail.
			{ "EpisodeListManager.breadCrumbsManager", "EpisodeManager.breadCrumbsManager" },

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
			{ "CommonLessonManager.idolPanel", "idolPanel" },
			{ "SpecialLessonManager CommonLessonManager.partnerPanel", "partnerPanel" },
			{ "GroupLessonManager CommonLessonManager.partnerPanel", "partnersPanel" },

			// Shops, coin purchase, prize shop, gacha
			// The draw screens' MyPage button is their header's.
			{ "GachaManager NewReturner.myPageButton", "GachaManager.mypageButton" },
			{ "EventGachaManager NewReturner.myPageButton", "EventGachaManager.mypageButton" },
			{ "GachaResultManager NewReturner.myPageButton", "GachaResultManager.mypageButton" },
			// The gacha bonus box's icons line up in one part of the popup.
			{ "GachaBonusItemIcon.parent", "" },

			// Lives and live battles
			// The notes' container that the note template plays its animations from.
			{ "noteBase Note.container", "LiveStageManager.notesContainer" },
			// The battle's two sides, each the other's enemy, judged by the note manager.
			{ "LiveBattleNoteManager.player", "LiveBattleManager.player" },
			{ "LiveBattleNoteManager.enemy", "LiveBattleManager.enemy" },
			{ "player LiveBattlePlayer.enemy", "LiveBattleManager.enemy" },
			{ "enemy LiveBattlePlayer.enemy", "LiveBattleManager.player" },
			// The point-rate popup's choices (copies of its template) are one group: one rate is on.
			{ "CpConsumeSelect.toggleBase Toggle.m_Group", "CpConsumeSelect.toggleGroup" },

			// PvP and PerforMatch
			// The battle's two unit panels, each the other's counterpart; the spy scope shows the rival's; the unit info's
			// decide button is the unit screen's.
			{ "playerUnitPanel PerforMatchBattleUnitPanel.anotherPanel", "PerforMatchBattleManager.rivalUnitPanel" },
			{ "rivalUnitPanel PerforMatchBattleUnitPanel.anotherPanel", "PerforMatchBattleManager.playerUnitPanel" },
			{ "PerforMatchBattleSpyConey.rivalPanel", "PerforMatchBattleManager.rivalUnitPanel" },
			{ "PerforMatchUnitInfo.decideBtn", "PerforMatchUnitManager.decideBtn" },

			// Character raising, private lessons, missions
			// The home's training menu is the one the bottom menu updates; a lesson's character is the one the emotions
			// follow.
			{ "IngHomeBottomMenuManager.trainingMenu", "trainingMenu" },
			{ "PrivateLessonGameEmotionManager.spineChar", "spineChar" },

			// Event map, friends, player info, options, credits
			// The battle preparation's battle button is the one that the rival's panel hides and shows.
			{ "JackBattlePreparationManager.battleButton", "JackEnemyPanel.battleButton" },
			// The event's character icons and team dots gather in one container each, outside the templates.
			{ "JackCharacterIconBase.teamParent", "" },
			{ "JackTeamDotBase.dotManager", "" },
			// A friend tab's list is the scene's own list of that tab.
			{ "FriendManager.listManager", "FriendTopManager.friendListManager" },
			{ "FriendSearchManager.listManager", "FriendTopManager.searchListManager" },
			{ "FriendCommentManager.listManager", "FriendTopManager.commentListManager" },
			// A tab's content is the scene's, which every tab node (copies of one) names; the friend tab's list reloads
			// through the friend tab's content.
			{ "Setting.ContentManager", "" },
			{ "friendListManager FriendListManager.manager", ":ContentManager" },

		};

		// "Class.field" or "OwnerClass Class.field": its blank sits under the scene's root, not under its owner (a
		// full-screen menu that a part opens: hiding the part leaves it).
		static readonly HashSet<string> atTop = new HashSet<string>
		{
			// Title, tutorial, account, login bonus, MyPage, SNS, download

			// Story map, battles, user battles, episodes

			// Idols, units, selling, library, items, presents

			// Lessons

			// Shops, coin purchase, prize shop, gacha

			// Lives and live battles

			// PvP and PerforMatch
			// The top's menu panels, shown while the menu hides.
			"PerforMatchTopMenu.panels",

			// Character raising, private lessons, missions
			// The home's mail menu, which the training menu's mail entry opens as it closes the menu (and its entries).
			"IngHomeMailMenu.mailSelectMenu",

			// Event map, friends, player info, options, credits

		};



		public override bool AtTop(FieldInfo field, Component owner)
		{
			return atTop.Contains(owner.GetType().Name + " " + key(field)) || atTop.Contains(key(field));
		}

		// "Class.field": the levels that its blank (each blank element) holds beyond the stand-in's bound, where the code
		// reaches further down (a card icon's images, in the nodes of a list in a shared part or in an element).
		static readonly Dictionary<string, int> levels = new Dictionary<string, int>
		{
			// UnitEdit's card selector (one part every slot shares) lists the cards with their icons.
			{ "UnitEditCard.cardSelector", 1 },
			// A round's result phase shows each side's cards with their icons.
			{ "PerforMatchBattleAnimationManager.phaseList", 1 },
		};

		public override int Levels(FieldInfo field, Component owner)
		{
			int more;
			return find(levels, field, owner, out more) ? more : 0;
		}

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

		// The line for the field: "HolderClass.part Class.field" (a field of the blank part that HolderClass's field "part"
		// got, or of each of its elements), by the class that holds it, by the name of its object, by the scene's (or
		// prefab's) root class, or for any.
		static bool find<T>(Dictionary<string, T> table, FieldInfo field, Component owner, out T found)
		{
			Transform holder = owner.transform.parent == null ? null : owner.transform.parent.parent;
			foreach (var part in holder == null ? new MonoBehaviour[0] : holder.GetComponents<MonoBehaviour>())
			{
				string name = owner.gameObject.name;
				if (table.TryGetValue(part.GetType().Name + "." + name + " " + key(field), out found)
					|| (name.EndsWith("]") && table.TryGetValue(part.GetType().Name + "." + name.Substring(0, name.IndexOf('[')) + " " + key(field), out found)))
				{
					return true;
				}
			}
			var root = rootOf(owner.gameObject);
			return table.TryGetValue(owner.GetType().Name + " " + key(field), out found) || table.TryGetValue(owner.name + " " + key(field), out found)
				|| (root != null && table.TryGetValue(root.GetType().Name + " " + key(field), out found)) || table.TryGetValue(key(field), out found);
		}

		static MonoBehaviour rootOf(GameObject at)
		{
			Transform top = at.transform;
			while (top.parent != null)
			{
				top = top.parent;
			}
			return top.GetComponents<MonoBehaviour>().FirstOrDefault();
		}

		// The table's count, else one element a concrete class where the elements' class is abstract (an option panel
		// a kind), else the default.
		public override int Count(FieldInfo field, Component owner)
		{
			int count;
			string classNames;
			if (find(counts, field, owner, out count))
			{
				return count;
			}
			if (find(classes, field, owner, out classNames) && classNames.Contains(' '))
			{
				return classNames.Split(' ').Length;
			}
			Type element = field.FieldType.IsArray ? field.FieldType.GetElementType() : field.FieldType.GetGenericArguments()[0];
			return element.IsAbstract && typeof(Component).IsAssignableFrom(element) ? Math.Max(concrete(element).Length, 1) : DefaultCount;
		}

		static Type[] concrete(Type type)
		{
			components = components ?? game.GetTypes().Where(t => typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && !t.ContainsGenericParameters).OrderBy(t => t.Name).ToArray();
			return components.Where(type.IsAssignableFrom).ToArray();
		}

		public override int Count(GameObject at, Type type)
		{
			int count;
			return counts.TryGetValue(at.name.Replace("(Clone)", string.Empty) + " " + type.Name, out count) ? count : 1;
		}

		public override bool TryValue(FieldInfo field, Component owner, int index, out object value)
		{
			if (!find(values, field, owner, out value))
			{
				return false;
			}
			// An event that written content wires to a method of the part that holds it.
			var calls = value as Calls;
			if (calls != null)
			{
				var wired = new UnityEngine.Events.UnityEvent();
				var method = owner.GetType().GetMethod(calls.Methods[Math.Max(index, 0) % calls.Methods.Length], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
				wired.AddListener((UnityEngine.Events.UnityAction)Delegate.CreateDelegate(typeof(UnityEngine.Events.UnityAction), owner, method));
				value = wired;
				return true;
			}
			// A text for a character field: one character an element.
			if (value is string text && field.FieldType == typeof(char))
			{
				value = text[Math.Max(index, 0) % text.Length];
			}
			return true;
		}

		public override string SamePart(FieldInfo field, Component owner)
		{
			string name;
			return find(parts, field, owner, out name) ? name : null;
		}

		// The table's class (for the field, for its element "field[i]", or for a lookup below a component), else the asked
		// one; for an abstract one, the game's only concrete class of it, or the one whose generic arguments name a
		// component that the object or one above it holds (a ListNode under a ShopScrollList: ShopNode), else for an
		// array's element the index-th of its concrete classes.
		public override Type Concrete(Type type, GameObject at, FieldInfo field, int index)
		{
			string name;
			var root = rootOf(at);
			if (field != null && ((root != null && (classes.TryGetValue(root.GetType().Name + " " + plain(field.DeclaringType) + "." + at.name, out name)
				|| classes.TryGetValue(root.GetType().Name + " " + key(field), out name))) || classes.TryGetValue(at.name + " " + key(field), out name)
				|| classes.TryGetValue(key(field), out name)))
			{
				var names = name.Split(' ');
				return name.Length == 0 ? null : game.GetType(names[Math.Max(index, 0) % names.Length], true);
			}
			// A prefab loaded by its name: the class that the table names for it ("GachaSelectGacha ConditionalGachaManagerBase").
			if (field == null && at.transform.parent == null && classes.TryGetValue(at.name + " " + plain(type), out name))
			{
				return game.GetType(name, true);
			}
			// A lookup: the class that the table names for the asked one below a component of a class ("PresentListManager
			// ListNode"; "" where written content holds none there).
			for (Transform t = at.transform; field == null && t != null; t = t.parent)
			{
				foreach (var held in t.GetComponents<Component>())
				{
					if (classes.TryGetValue(held.GetType().Name + " " + plain(type), out name))
					{
						return name.Length == 0 ? null : game.GetType(name, true);
					}
				}
			}
			if (!type.IsAbstract)
			{
				return type;
			}
			var candidates = concrete(type);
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
			return index >= 0 ? candidates[index % candidates.Length] : null;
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
