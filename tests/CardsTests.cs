using System.Linq;
using Donuts.Network;
using NetworkModel;
using UnityEngine.EventSystems;
using Xunit;

namespace Tests
{
	// The card and item screens, each reached as a player reaches it (a MyPage button, or loaded as the
	// button that leads to it does) and played from the screen: taps, typed text and the host's sends.
	public class CardsTests
	{
		static GameServer.PlayerState Me
		{
			get { return Game.Server.State.Find(ApiClient.Instance.UserId); }
		}

		// The game on MyPage with its load finished (its buttons bound).
		static void OnMyPage()
		{
			Game.Start();
			if (SceneManager.Instance.currentScene != Scene.MyPage)
			{
				Game.ToMyPage();
			}
			Loaded<MyPageManager>();
		}

		// Taps a MyPage button and steps until the scene it leads to has loaded.
		static T Open<T>(string button) where T : SceneBase
		{
			OnMyPage();
			Tap(button);
			Assert.True(Host.Player.StepUntil(() => SceneManager.Instance.LoadingScene != Scene.MyPage, 600), "MyPage's " + button + " led nowhere");
			return Loaded<T>();
		}

		// The newest manager of the scene, once its load has finished.
		static T Loaded<T>(T[] before = null) where T : SceneBase
		{
			T manager = null;
			Assert.True(Host.Player.StepUntil(() => (manager = UnityEngine.Object.FindObjectsOfType<T>().LastOrDefault(m => before == null || !before.Contains(m))) != null
				&& manager.DidFinishLoad && SceneManager.Instance.LoadingScene == SceneManager.Instance.currentScene, 600));
			// The parts that the load made start on the next frame, binding their buttons.
			Host.Player.Step();
			return manager;
		}

		// Which of the active buttons of that name (as the host's tap counts them) the player means: the one for which
		// `which` holds (the one showing a label, under a part, ...); -1 while there is none.
		static int Index(string name, System.Func<UnityEngine.GameObject, bool> which)
		{
			return UnityEngine.Object.FindObjectsOfType<UnityEngine.Transform>().Select(t => t.gameObject)
				.Where(o => o.activeInHierarchy && o.name == name && o.GetComponent<IPointerClickHandler>() != null).ToList().FindIndex(o => which(o));
		}

		// The button beside the label (both in the part that holds them) that shows the text.
		static System.Func<UnityEngine.GameObject, bool> Showing(string text)
		{
			return o => o.transform.parent.parent.GetComponentsInChildren<UnityEngine.UI.Text>().Any(t => t.text == text);
		}

		// The button within the part of that name.
		static System.Func<UnityEngine.GameObject, bool> In(string part)
		{
			return o =>
			{
				for (var t = o.transform; t != null; t = t.parent)
				{
					if (t.name == part)
					{
						return true;
					}
				}
				return false;
			};
		}

		// Taps the button of that name (the index-th) once it is there (a popup's, say, once the popup is made) and its
		// part has started (on the frame after it is made), binding the button.
		static void Tap(string name, int index = 0)
		{
			if (!Host.Player.Buttons().Contains(name))
			{
				Assert.True(Host.Player.StepUntil(() => Host.Player.Buttons().Contains(name), 600), "no " + name);
				Host.Player.Step();
			}
			Assert.True(Host.Player.Tap(name + "#" + (index + 1)), "no " + name);
			Host.Player.Step();
		}

		// Taps the button of that name that the player means, once it is there.
		static void Tap(string name, System.Func<UnityEngine.GameObject, bool> which)
		{
			if (Index(name, which) < 0)
			{
				Assert.True(Host.Player.StepUntil(() => Index(name, which) >= 0, 600), "no " + name + " as meant");
				Host.Player.Step();
			}
			Tap(name, Index(name, which));
		}

		// Steps until the popup of that kind shows (its background is up, taking taps from then on).
		static void Shown<T>() where T : UnityEngine.Component
		{
			Assert.True(Host.Player.StepUntil(() => UnityEngine.Object.FindObjectsOfType<T>().Any(p => p.transform.Find("Background").gameObject.activeInHierarchy), 600));
		}

		// Steps until the popup of that kind has gone (hidden and destroyed).
		static void Closed<T>() where T : UnityEngine.Object
		{
			Assert.True(Host.Player.StepUntil(() => UnityEngine.Object.FindObjectOfType<T>() == null, 600));
		}


		// A card in no unit.
		static UserCard GiveCard(long cardId)
		{
			ResPresentResult res = Game.Receive(1, cardId, 1);
			Player.Instance.AddCards(res.userCardList);
			Player.Instance.AddCardPotentials(res.userCardPotential);
			return Player.Instance.UserCardList.Single(c => c.userCardId == res.userCardList[0].userCardId);
		}

		// The card list's nodes that show a card, in the list's order. The list makes only so many nodes (Nodes()): they
		// show the first cards of its order.
		static CardNode[] Listed()
		{
			return UnityEngine.Object.FindObjectsOfType<CardNode>().Where(n => n.gameObject.activeInHierarchy && n.Data != null).OrderBy(n => n.DataId).ToArray();
		}

		// How many nodes the card list makes (named by their place, under the list).
		static int Nodes()
		{
			var list = UnityEngine.Object.FindObjectOfType<CardScrollList>().transform;
			return Enumerable.Range(0, list.childCount).Count(i => int.TryParse(list.GetChild(i).name, out _));
		}

		// The card that the node of UnitEdit's card selector that holds the button shows (the node keeps it to itself).
		static UserCard SelectorCard(UnityEngine.GameObject button)
		{
			var nodes = UnityEngine.Object.FindObjectsOfType<CardIconNode>();
			for (var t = button.transform; t != null; t = t.parent)
			{
				var node = nodes.FirstOrDefault(n => n.transform == t);
				if (node != null)
				{
					return (UserCard)typeof(CardIconNode).GetField("data", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(node);
				}
			}
			return null;
		}

		// Whether a unit of the player holds the card.
		static bool InUnit(UserCard card)
		{
			return Player.Instance.UserUnitList.Any(u => u.GetUserCardList().Any(c => c != null && c.userCardId == card.userCardId));
		}

		// The name of the card list's node that shows the card, once it shows.
		static string NodeOf(System.Func<UserCard, bool> which)
		{
			Assert.True(Host.Player.StepUntil(() => Listed().Any(n => which(n.Data.Card)), 600), "no node shows the card");
			return Listed().First(n => which(n.Data.Card)).name;
		}

		static string Status(string label)
		{
			var texts = Host.Player.Texts();
			return texts[texts.IndexOf("label: " + label) + 1];
		}

		// The type filter of the card list's filter popup (button 0 of the list) on the one type, or back to all.
		static void FilterType(LiveCardType? type)
		{
			Tap("button", 0);
			if (type == null)
			{
				Tap("reset");
			}
			else
			{
				// Unchecks every type, then checks the one.
				Tap("button", In("typeCheckAll"));
				Tap("button", In("typeFilters[" + (int)type + "]"));
			}
			Tap("ok");
			Closed<CardSortFilterPopup>();
		}

		// IdolList (MyPage's idol list button): the player's cards, the picked one's details; sorted by CP the dearest
		// comes first; filtered on a type only the cards of that type are listed.
		[Fact]
		public void IdolListSortsAndFiltersTheCards()
		{
			Open<IdolListSceneManager>("buttons[2]");
			var cards = Player.Instance.UserCardList;
			int nodes = Nodes();
			Assert.Equal(cards.Length + "/" + Player.Instance.UserStatus.maxCardNum, Status("ไอดอลในสังกัด:").Substring("value: ".Length));
			Assert.Equal(System.Math.Min(cards.Length, nodes), Host.Player.Texts().Count(t => t.StartsWith("statusLabel: ")));

			// Sort: the list's sort button (button 1), the CP order, decided.
			Tap("button", 1);
			Tap("button", Showing(CardOrder.Cp.GetText()));
			Tap("ok");
			Closed<CardSortFilterPopup>();
			Assert.Contains("label: " + CardOrder.Cp.GetText(), Host.Player.Texts());
			UserCard dearest = cards.OrderByDescending(c => c.Master.Cost).First();
			Assert.EndsWith("\n" + dearest.Master.Cost, Host.Player.Texts().First(t => t.StartsWith("statusValue: ")));

			LiveCardType type = dearest.Master.CardTypeMaster.LiveCardType;
			FilterType(type);
			Assert.Contains("label: " + MessageManager.GetMessage(MessageID.ButtonLabelFilterOn), Host.Player.Texts());
			Assert.Equal(System.Math.Min(cards.Count(c => c.Master.CardTypeMaster.LiveCardType == type), nodes), Host.Player.Texts().Count(t => t.StartsWith("statusLabel: ")));
			Assert.All(Listed(), n => Assert.Equal(type, n.Data.Card.Master.CardTypeMaster.LiveCardType));

			// Back to all cards in the order they came.
			FilterType(null);
			Tap("button", 1);
			Tap("reset");
			Tap("ok");
			Closed<CardSortFilterPopup>();
			Assert.Equal(System.Math.Min(cards.Length, nodes), Host.Player.Texts().Count(t => t.StartsWith("statusLabel: ")));
			Assert.Equal(cards.OrderByDescending(c => c.userCardId).Take(nodes).Select(c => c.userCardId), Listed().Select(n => n.Data.Card.userCardId));
			Game.ToMyPage();
		}

		// IdolList: a card in no unit is chosen and moved into a dormitory from the dormitory popup (dormitory/move);
		// the dormitory's own list (its row's button) shows it, takes a typed new name (dormitory/rename; an empty one is
		// refused and put back), and moves the card out again.
		[Fact]
		public void IdolListMovesACardIntoADormitoryAndBack()
		{
			Game.Start();
			UserCard card = GiveCard(346);
			Open<IdolListSceneManager>("buttons[2]");
			int held = Player.Instance.UserCardList.Length;

			// The newest card comes first; the button group: Dormitory, Check All, Dormitory In.
			Tap(NodeOf(c => c.userCardId == card.userCardId));
			Assert.Equal("value: 1/30", Status("ไอดอลที่เลือก:"));
			Tap("CommandButton(Clone)", 2);
			Tap("moveButton", 0);
			// The player's first dormitory (dormitory/list made it).
			GameServer.DormitoryState dormitory = Me.Dormitories.Single(d => d.Id == 1);
			Shown<SimplePopup>();
			Tap("CanvasButton");
			Assert.True(Host.Player.StepUntil(() => Host.Player.Texts().Contains("value: " + (held - 1) + "/" + Player.Instance.UserStatus.maxCardNum), 600));
			Assert.Contains(dormitory.Cards, c => c.UserCardId == card.userCardId);
			Assert.DoesNotContain(Player.Instance.UserCardList, c => c.userCardId == card.userCardId);
			Closed<DormitoryListPopup>();

			// The dormitory's row (not in move mode) opens its list.
			Tap("CommandButton(Clone)", 0);
			var before = UnityEngine.Object.FindObjectsOfType<IdolListSceneManager>();
			Tap("moveButton", 0);
			Loaded(before);
			Assert.Contains("currentNum: " + dormitory.Cards.Count + "/" + dormitory.MaxNum, Host.Player.Texts());

			var panel = UnityEngine.Object.FindObjectOfType<DormitoryInfoPanel>();
			Assert.True(Host.Player.TypeText("name", "Rooms A"));
			Assert.True(Host.Player.StepUntil(() => panel.Name == "Rooms A", 600));
			Assert.Equal("Rooms A", dormitory.Name);
			Assert.True(Host.Player.TypeText("name", " "));
			Assert.True(Host.Player.StepUntil(() => Host.Player.Texts().Any(t => t.EndsWith("A dormitory needs a name.")), 600));
			Shown<SimplePopup>();
			Tap("CanvasButton");
			Closed<SimplePopup>();
			Assert.Equal("Rooms A", dormitory.Name);
			Assert.Equal("Rooms A", UnityEngine.Object.FindObjectsOfType<UnityEngine.UI.InputField>().Single(f => f.name == "name").text);

			// Out again: the group is Idols, Check All, Move, Out.
			Tap("0");
			Tap("CommandButton(Clone)", 3);
			Shown<SimplePopup>();
			Tap("CanvasButton");
			Assert.True(Host.Player.StepUntil(() => Player.Instance.UserCardList.Any(c => c.userCardId == card.userCardId), 600));
			Assert.DoesNotContain(dormitory.Cards, c => c.UserCardId == card.userCardId);
			Assert.Contains("currentNum: 0/" + dormitory.MaxNum, Host.Player.Texts());
			Game.ToMyPage();
		}

		// UnitEdit (MyPage's unit button): the main unit is picked and its cards and status shown; a slot's card is
		// removed in the card selector and saved (unit/edit), then put back from the selector's list and saved again.
		[Fact]
		public void UnitEditRemovesAndAddsACardAndSaves()
		{
			Open<UnitEditManager>("unit");
			GameServer.UnitState unit = Me.Units.First(u => (u.Flags & 1) != 0);
			long third = unit.Slots[(1, 3)];
			UserCard card = Player.Instance.UserCardList.Single(c => c.userCardId == third);
			Assert.Contains("unitId: " + unit.Name, Host.Player.Texts());
			Assert.Contains("cardName: " + card.Master.CardName, Host.Player.Texts());
			// The status counts the cards' HP with their characters' effect when the screen's toggle says so.
			bool ing = SaveManager.GetBool(SaveKey.UnitEditIsIng);
			string total = "hp: " + Player.Instance.UserUnitList.First(u => u.IsMain).GetUserCardList().Where(c => c != null).Sum(c => c.GetHP(ing));
			Assert.Contains(total, Host.Player.Texts());

			// The first group's third slot.
			System.Func<UnityEngine.GameObject, bool> slot = o => In("groups[0]")(o) && In("cards[2]")(o);
			Tap("button", slot);
			Tap("removeButton");
			Tap("decideButton");
			Assert.DoesNotContain(total, Host.Player.Texts());
			Tap("saveButton");
			Assert.True(Host.Player.StepUntil(() => unit.Slots[(1, 3)] == 0, 600));

			// The selector lists the player's cards, a row more as it scrolls down (the rows in view); it is scrolled until
			// the removed card shows, which is picked and decided.
			Tap("button", slot);
			System.Func<UnityEngine.GameObject, bool> removed = o => SelectorCard(o)?.userCardId == third;
			// A card still in the unit is refused with an alert.
			System.Func<UnityEngine.GameObject, bool> inUnit = o => SelectorCard(o) != null && unit.Slots.ContainsValue(SelectorCard(o).userCardId);
			Assert.True(Host.Player.StepUntil(() => UnityEngine.Object.FindObjectsOfType<CardIconNode>().Any(n => SelectorCard(n.gameObject) != null), 600));
			for (int i = 0; i < Player.Instance.UserCardList.Length && (Index("button", removed) < 0 || Index("button", inUnit) < 0); i++)
			{
				Assert.True(Host.Player.Drag("listManager/scrollRect", 0, 100));
				Host.Player.Step();
			}
			// A node made as the list moves on (in the frame's late update) starts on the next frame, binding its button.
			Host.Player.Step();
			Tap("button", inUnit);
			Assert.Contains("warningText: " + MessageManager.GetMessage(MessageID.UnitEditErrorAlreadyExists), Host.Player.Texts());
			Tap("button", removed);
			Tap("decideButton");
			Assert.Contains(total, Host.Player.Texts());
			Tap("saveButton");
			Assert.True(Host.Player.StepUntil(() => unit.Slots[(1, 3)] == third, 600));
			Game.ToMyPage();
		}

		// Sell (as ProduceLesson's sell banner loads it): a card in no unit is chosen, its price shown, and sold
		// (produce/sales/result); a card in a unit can't be chosen.
		[Fact]
		public void SellSellsAChosenCard()
		{
			Game.Start();
			OnMyPage();
			UserCard card = GiveCard(346);
			long money = Me.Money;
			Game.Load<SellManager>(Scene.Sell);
			Host.Player.Step();
			int held = Player.Instance.UserCardList.Length;

			// The newest card first: chosen, its price (rarity 1: (10 + level 1) * 50 / 10) shown.
			Tap(NodeOf(c => c.userCardId == card.userCardId));
			Assert.Contains("gold: 55", Host.Player.Texts());
			Assert.Equal("value: 55", Status("ราคารวม:"));
			// The button group: Unit Edit, Check All, Sell; then the popup's Yes.
			Tap("CommandButton(Clone)", 2);
			Shown<SimplePopup>();
			Tap("CanvasButton");
			Assert.True(Host.Player.StepUntil(() => Host.Player.Texts().Contains("value: " + (held - 1) + "/" + Player.Instance.UserStatus.maxCardNum), 600));
			Assert.DoesNotContain(Me.Cards, c => c.UserCardId == card.userCardId);
			Assert.Equal(money + 55, Me.Money);
			Assert.Equal(Me.Money, Player.Instance.UserStatus.money);

			// The oldest cards first (the sort popup's old-to-new order; the list's sort button is button 1): the starter
			// cards, in a unit. Tapping one picks it, but it is not chosen. Then the sort is put back.
			Closed<SimplePopup>();
			Tap("button", 1);
			Tap("button", Showing(MessageManager.GetMessage(MessageID.SortOrderOld)));
			Tap("ok");
			Closed<CardSortFilterPopup>();
			Tap(NodeOf(InUnit));
			Assert.Equal("value: 0", Status("ไอดอลที่เลือก:"));
			Tap("button", 1);
			Tap("reset");
			Tap("ok");
			Closed<CardSortFilterPopup>();
			Game.ToMyPage();
		}

		// Library (MyPage's library button): the first character in sort order is shown; its decide button (the tap
		// effect's end calls the button back) opens LibraryCharacter, whose held card opens the detail popup and closes;
		// its back goes back to Library.
		[Fact]
		public void LibraryOpensACharacterAndItsCard()
		{
			Open<LibraryManager>("buttons[4]");
			CharacterMaster first = MasterBase<CharacterMaster>.Load().OrderBy(m => m.SortName).First();
			Assert.Contains("infoName: " + first.CharacterName, Host.Player.Texts());
			Tap("CommandButton(Clone)");
			Loaded<LibraryCharacterManager>();
			Assert.Contains("characterName: " + first.CharacterName, Host.Player.Texts());
			int all = MasterBase<CardMaster>.Load().Count(c => c.CharacterId == first.CharacterId);
			int held = Player.Instance.UserCardList.Where(c => c.Master.CharacterId == first.CharacterId).Select(c => c.cardId).Distinct().Count();
			Assert.Contains("cardNum: " + held + "/" + all, Host.Player.Texts());

			// The picked card (the carousel's first node; the held one comes first).
			CardMaster card = Player.Instance.UserCardList.First(c => c.Master.CharacterId == first.CharacterId).Master;
			Tap("Button", 1);
			Assert.True(Host.Player.StepUntil(() => Host.Player.Texts().Contains("cardName: " + card.CardName), 600));
			// Shown (its background takes taps from then on), then closed.
			Shown<IdolDetailPopup>();
			Tap("closeButton");
			Closed<IdolDetailPopup>();
			Assert.DoesNotContain("cardName: " + card.CardName, Host.Player.Texts());
			// Its back (the Returner's, which the tutorial's map had set to MyPage there) goes back to Library.
			Tap("backButton");
			Loaded<LibraryManager>();
			Game.ToMyPage();
		}

		// SelectProfileIdol (as PlayerInfo's profile button loads it): a card is picked, then decided with a second tap
		// (player/card/result); it becomes the profile card and the screen goes back.
		[Fact]
		public void SelectProfileIdolSetsTheDecidedCard()
		{
			Game.Start();
			OnMyPage();
			Game.Load<SelectProfileIdolManager>(Scene.SelectProfileIdol);
			Host.Player.Step();
			UserCard card = Player.Instance.UserCardList.OrderByDescending(c => c.userCardId).First(c => c.userCardId != Player.Instance.UserStatus.profileCardId);
			int node = Player.Instance.UserCardList.OrderByDescending(c => c.userCardId).ToList().IndexOf(card);
			Tap(node.ToString());
			Assert.Contains("cardName: " + card.Master.CardName, Host.Player.Texts());
			Tap(node.ToString());
			Assert.True(Host.Player.StepUntil(() => SceneManager.Instance.currentScene == Scene.MyPage, 600));
			Assert.Equal(card.userCardId, Player.Instance.UserStatus.profileCardId);
			Assert.Equal(card.cardId, Me.ProfileCardId);
		}

		// Item's ticket tab lists the lesson ticket, none held, as the shop sells it (m_shop_item's item_id): its button
		// leads to the shop.
		[Fact]
		public void ItemOffersTheShopForAnItemNoneHeldThatItSells()
		{
			Game.Start();
			OnMyPage();
			Assert.Equal(0, Player.Instance.GetItemNum(401));
			Open<ItemManager>("buttons[6]");
			Tap("menuButton", o => o.GetComponentInParent<ItemMenuNode>().Data != null && o.GetComponentInParent<ItemMenuNode>().Category == ItemCategory.Ticket);
			string name = ItemMaster.GetByPK(401).ItemName.ToNonBreakingSpace();
			Assert.True(Host.Player.StepUntil(() => Host.Player.Texts().Contains("itemName: " + name), 300));
			Tap("button", Showing(name));
			Assert.Equal(Scene.Shop, SceneManager.Instance.LoadingScene);
			Game.ToMyPage();
		}

		// Item (MyPage's item button) -> ItemProduceCardSelect -> ItemProduceItemSelect -> ItemProduceResult: the produce
		// tab lists the held trait item; its use button leads to the cards it can raise; a card is picked and decided; the
		// item is chosen, its number confirmed and used (produce/item/result); the result shows the card's line and
		// gauge; back leads to the item choice again; two more reach the trait's type change, made in the detail popup.
		[Fact]
		public void ItemRaisesACardsTrait()
		{
			Game.Start();
			OnMyPage();
			Player.Instance.AddItems(Game.Receive(2, 22, 5).userItemList);
			long held = Me.Items.Single(i => i.ItemId == 22).Num;
			// The card to raise, the newest: the list's first nodes show it, whatever cards the player drew before.
			GiveCard(2);
			Open<ItemManager>("buttons[6]");
			Tap("menuButton", o => o.GetComponentInParent<ItemMenuNode>().Data != null && o.GetComponentInParent<ItemMenuNode>().Category == ItemCategory.ProduceItem);
			ItemMaster item = ItemMaster.GetByPK(22);
			string name = item.ItemName.ToNonBreakingSpace();
			Assert.True(Host.Player.StepUntil(() => Host.Player.Texts().Contains("itemName: " + name), 300));
			Assert.Contains("curItemNumber: " + held, Host.Player.Texts());
			Tap("button", Showing(name));
			Loaded<ItemProduceCardSelectManager>();
			// The cards above the lowest rarity with a type and a trait to raise, newest first.
			var cards = Player.Instance.UserCardList.Where(c => c.Master.RarityId > 1 && c.Master.CardTypeId != 11 && (c.Master.SkillPotential > 0 || c.Master.TypePotential > 0))
				.OrderByDescending(c => c.userCardId).ToList();
			Assert.Equal("value: " + cards.Count, Status("ไอดอลเป้าหมาย:"));
			// Card 2 for the dance shoe (its group's first trait is the Dancer's): picked (the first card is picked already),
			// then decided with a second tap.
			UserCard card = cards.First(c => c.cardId == 2);
			int node = cards.IndexOf(card);
			if (node > 0)
			{
				Tap(node.ToString());
			}
			Assert.Contains("cardName: " + card.Master.CardName, Host.Player.Texts());
			Tap(node.ToString());
			Loaded<ItemProduceItemSelectManager>();
			Assert.Contains("cardName: " + card.Master.CardName, Host.Player.Texts());
			Assert.Contains("itemNum: " + held, Host.Player.Texts());

			// The first of the trait's four items (the held one): its number (1) chosen, then confirmed.
			Tap("button", o => o.GetComponentInParent<ItemProduceItems>() != null);
			Shown<SimplePopup>();
			Tap("CanvasButton");
			string confirm = "Text: " + MessageManager.GetMessage(MessageID.ItemProduceConfirmSelectedItemNum, item.ItemName, 1);
			Assert.True(Host.Player.StepUntil(() => Host.Player.Texts().Contains(confirm), 600));
			Shown<SimplePopup>();
			Tap("CanvasButton");
			var result = Loaded<ItemProduceResultManager>();
			Assert.Equal(held - 1, Me.Items.Single(i => i.ItemId == 22).Num);
			long raised = Player.Instance.UserCardPotential.First(p => p.potentialGroup == card.Potential.potentialGroup).potentialList.Single(p => p.cardTypeId == 5).potential;
			Assert.InRange(raised, 1, card.Master.TypePotential - 1);
			// Raised below the type change: the card's plain produce line; the raised trait's gauge bar is shown.
			Assert.Contains("comment: " + card.Master.CardMessageMasterList[(int)CardMessageIndex.ItemProduce].Message, Host.Player.Texts());
			// The lines are read by their place: one a message type (1 to 7, CardMessageIndex + 1).
			Assert.Equal(Enumerable.Range(1, 7), card.Master.CardMessageMasterList.Select(m => m.MessageType));
			var gauge = (ItemProduceResultPotentialGauge)typeof(ItemProduceResultManager).GetField("gauge", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(result);
			Assert.True(Host.Player.StepUntil(() => gauge.Target.gameObject.activeInHierarchy, 600));

			// A tap on the screen goes back to the item choice (which shows the card's detail again).
			Assert.True(Host.Player.Tap("ItemProduceResult"));
			Loaded<ItemProduceItemSelectManager>();
			Assert.Contains("itemNum: " + (held - 1), Host.Player.Texts());

			// Two more reach the trait's type change: the detail popup's row of the group's Dancer card changes the card's
			// type (produce/change/result), and its message tab shows the card's type-change line.
			Shown<IdolDetailPopup>();
			Tap("closeButton");
			Closed<IdolDetailPopup>();
			Tap("button", o => o.GetComponentInParent<ItemProduceItems>() != null);
			Shown<SimplePopup>();
			Tap("plusButton");
			Tap("CanvasButton");
			Assert.True(Host.Player.StepUntil(() => Host.Player.Texts().Contains("Text: " + MessageManager.GetMessage(MessageID.ItemProduceConfirmSelectedItemNum, item.ItemName, 2)), 600));
			Tap("CanvasButton");
			Loaded<ItemProduceResultManager>();
			Assert.True(Host.Player.Tap("ItemProduceResult"));
			Loaded<ItemProduceItemSelectManager>();
			Shown<IdolDetailPopup>();
			CardMaster dancer = card.GetPotentialCard(5);
			Tap("typeChangeButton", o => o.GetComponentInParent<PotentialNode>().Data.CardId == dancer.CardId);
			Shown<SimplePopup>();
			Tap("CanvasButton");
			Assert.True(Host.Player.StepUntil(() => card.cardId == dancer.CardId, 600));
			Assert.Equal(dancer.CardId, Me.Cards.Single(c => c.UserCardId == card.userCardId).CardId);
			// The effect plays, then the popup shows the new card.
			Closed<TypeChangeManager>();
			Tap("button", In("tabs[0]"));
			Assert.Contains("Message: " + dancer.CardMessageMasterList[(int)CardMessageIndex.TypeChange].Message, Host.Player.Texts());
			Assert.Contains("type: " + dancer.CardTypeMaster.TypeName, Host.Player.Texts());
			Game.ToMyPage();
		}

		// Present (MyPage's present button): the box lists the presents; one is picked and received, then the rest at
		// once; each goes to the player and the box empties.
		[Fact]
		public void PresentReceivesOneThenAll()
		{
			Game.Start();
			long money = Me.Money;
			Game.Server.State.AddPresent(Me, 3, 0, 100, "test one");
			Game.Server.State.AddPresent(Me, 2, 22, 2, "test two");
			Open<PresentManager>("present");
			int count = Me.Presents.Count;
			Assert.Contains("presentNumText: " + count + "/999", Host.Player.Texts());

			// The newest present first: the two items.
			Tap("button", In("0"));
			Assert.True(Host.Player.StepUntil(() => Host.Player.Texts().Contains("messageText: test two"), 300), string.Join("|", Host.Player.Texts()) + Index("button", In("0")) + string.Join(",", Host.Player.Buttons()));
			Tap("receive");
			Assert.True(Host.Player.StepUntil(() => Host.Player.Texts().Contains("presentNumText: " + (count - 1) + "/999"), 600));
			Assert.Contains(Me.Items, i => i.ItemId == 22 && i.Num >= 2);
			Assert.Equal(Me.Items.Single(i => i.ItemId == 22).Num, Player.Instance.GetItemNum(22));
			Tap("okButton");

			Tap("checkAll");
			Tap("receive");
			Assert.True(Host.Player.StepUntil(() => Host.Player.Texts().Contains("presentNumText: 0/999"), 600));
			Assert.Empty(Me.Presents);
			Assert.True(Me.Money >= money + 100);
			Assert.Equal(Me.Money, Player.Instance.UserStatus.money);
			Tap("okButton");
			Assert.True(Host.Player.StepUntil(() => Host.Player.Texts().Contains("warningText: " + MessageManager.GetMessage(MessageID.NoPresentWarning)), 300));
			// The header's back goes to MyPage (the way to the friend scout with the login bonus's points).
			Tap("backButton");
			Assert.True(Host.Player.StepUntil(() => SceneManager.Instance.currentScene == Scene.MyPage, 600));
		}

		// Present's carried-over box (presents with a deadline): opened on the normal box, switched to the carried-over
		// one, select-all takes all its presents (the normal box's cap, 999, is not its own) and all are received.
		[Fact]
		public void PresentReceivesTheWholeCarriedOverBox()
		{
			Game.Start();
			for (int i = 0; i < 1000; i++)
			{
				Game.Server.State.AddPresent(Me, 3, 0, 1, "carried over", Game.Server.Now() + 86400);
			}
			Open<PresentManager>("present");
			Tap("interimButton");
			Assert.True(Host.Player.StepUntil(() => Host.Player.Texts().Contains("presentNumText: 1000"), 300));
			Tap("checkAll");
			Tap("receive");
			Tap("okButton");
			Assert.Contains("presentNumText: 0", Host.Player.Texts());
			Assert.DoesNotContain(Me.Presents, p => p.ReceiveDeadline != 0);
			// Back on the normal box, which the next opening restores.
			Tap("normalButton");
			Tap("backButton");
			Assert.True(Host.Player.StepUntil(() => SceneManager.Instance.currentScene == Scene.MyPage, 600));
		}
	}
}
