using System.Linq;
using System.Reflection;
using Donuts.Network;
using NetworkModel;
using Xunit;

namespace Tests
{
	// The card and item screens (issue 9): each loaded as its button does, against the server stand-in.
	public class CardsTests
	{
		static GameServer.PlayerState Me
		{
			get { return Game.Server.State.Find(ApiClient.Instance.UserId); }
		}

		// Sends a request through the game's own network layer, as a scene's action does, and steps until it is answered.
		static T Request<T>(params IParamElement[] parameters) where T : BaseResponse
		{
			T result = null;
			bool done = false;
			var request = ApiClient.Instance.MakeRequest<T>(parameters);
			request.OnSuccess += res => { result = res; done = true; };
			request.OnError += e => done = true;
			SceneManager.Instance.StartCoroutine(request.Connect());
			Host.Player.StepUntil(() => done, 600);
			return result;
		}

		static void Invoke(object target, string method, params object[] args)
		{
			target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(target, args);
		}

		// IdolList for a dormitory (as a dormitory row's button loads it): dormitory/main's name and fill are shown.
		[Fact]
		public void IdolListOfADormitoryShowsItsNameAndFill()
		{
			Game.Start();
			var manager = Game.Load<IdolListSceneManager>(Scene.IdolList, new IdolListLoadParameter(1));
			Assert.NotNull(manager);
			GameServer.DormitoryState dormitory = Me.Dormitories.Single(d => d.Id == 1);
			Assert.Equal(dormitory.Name, UnityEngine.Object.FindObjectOfType<DormitoryInfoPanel>().Name);
			Assert.Contains("currentNum: " + dormitory.Cards.Count + "/" + dormitory.MaxNum, Host.Player.Texts());

			// Renaming: the name field's end of edit sends dormitory/rename; an empty name is refused and put back.
			var panel = UnityEngine.Object.FindObjectOfType<DormitoryInfoPanel>();
			var field = (UnityEngine.UI.InputField)typeof(DormitoryInfoPanel).GetField("name", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(panel);
			field.text = "Rooms A";
			field.onEndEdit.Invoke(field.text);
			Assert.True(Host.Player.StepUntil(() => panel.Name == "Rooms A", 600));
			Assert.Equal("Rooms A", dormitory.Name);
			field.text = " ";
			field.onEndEdit.Invoke(field.text);
			Assert.True(Host.Player.StepUntil(() => field.text == "Rooms A", 600));
			Assert.Equal("Rooms A", dormitory.Name);
		}

		// UnitEdit: the scene reads the player's units; its save button sends unit/edit with the slots chosen.
		[Fact]
		public void UnitEditSaveStoresTheSlotsAndMovesTheMainFlag()
		{
			Game.Start();
			Game.Load<UnitEditManager>(Scene.UnitEdit);
			GameServer.UnitState second = Me.Units[1];
			long card = Me.Cards[0].UserCardId;
			var res = Request<ResUnitEditResult>(new StringParam<long>("userUnitId", second.Id), new StringParam<string>("unitName", "TEST UNIT"),
				new StringParam<long>("unitFlg", (long)UnitFlag.Main), new ListParam<long>("position", new long[] { 0, card, 0, 0, 0, 0, 0, 0, 0, 0 }));
			Assert.NotNull(res);
			Assert.Equal(second.Id, res.mainUnitId);
			Assert.Equal("TEST UNIT", second.Name);
			Assert.Equal(card, second.Slots[(1, 1)]);
			Assert.Equal(0, Me.Units[0].Flags & (int)UnitFlag.Main);
			// No screen took the answer, so the client still holds the units as they were: the server's go back to them
			// (later tests fight with the server's main unit and show the client's).
			foreach (UserUnit unit in Player.Instance.UserUnitList.Where(u => u.userUnitId == second.Id || u.IsMain))
			{
				Request<ResUnitEditResult>(new StringParam<long>("userUnitId", unit.userUnitId), new StringParam<string>("unitName", unit.unitName), new StringParam<long>("unitFlg", unit.unitFlg),
					new ListParam<long>("position", new long[] { 0 }.Concat(unit.GetUserCardList().Select(c => c == null ? 0 : c.userCardId))));
			}
		}

		// Sell: the sell button's connection (CommonConnection.SellCards) sells the chosen cards for their price.
		[Fact]
		public void SellRemovesTheCardsAndPaysTheirPrice()
		{
			Game.Start();
			Game.Load<SellManager>(Scene.Sell);
			GameServer.PlayerState me = Me;
			GameServer.CardState card = Game.Server.State.AddCard(me, 346, (500, 400));
			long money = me.Money;
			ResSellResult answer = null;
			CommonConnection.Instance.SellCards(res => answer = res, card.UserCardId);
			Host.Player.StepUntil(() => answer != null, 600);
			Assert.NotNull(answer);
			Assert.DoesNotContain(me.Cards, c => c.UserCardId == card.UserCardId);
			// Rarity 1 sells for (10 + level 1) * 50 / 10, as the client shows it.
			Assert.Equal(money + 55, me.Money);
			Assert.Equal(me.Money, Player.Instance.UserStatus.money);
		}

		// A card in a unit is not sold.
		[Fact]
		public void SellRefusesACardInAUnit()
		{
			Game.Start();
			long inUnit = Me.Units.SelectMany(u => u.Slots.Values).First(id => id != 0);
			Assert.Null(Request<ResSellResult>(new ListParam<long>("userCardId", new[] { inUnit })));
			Assert.Contains(Me.Cards, c => c.UserCardId == inUnit);
		}

		// Library: library/main marks the characters the player holds a card of; the first in sort order is shown, and
		// its decide button (at the end of its tap animation) opens that character's page.
		[Fact]
		public void LibraryShowsTheHeldCharacterAndOpensIt()
		{
			Game.Start();
			var manager = Game.Load<LibraryManager>(Scene.Library);
			string first = MasterBase<CharacterMaster>.Load().OrderBy(m => m.SortName).First().CharacterName;
			Assert.Contains("infoName: " + first, Host.Player.Texts());
			Assert.True(manager.DecideButton.IsEnabled);
			manager.DecideButton.PlayAnimationCallback();
			Assert.True(Host.Player.StepUntil(() => SceneManager.Instance.currentScene == Scene.LibraryCharacter, 600));
			Assert.Contains("characterName: " + first, Host.Player.Texts());
		}

		// LibraryCharacter (as Library's decide button loads it): the profile and how many of its cards are held.
		[Fact]
		public void LibraryCharacterShowsProfileAndHeldCards()
		{
			Game.Start();
			CharacterMaster chara = MasterBase<CharacterMaster>.Load().First(m => m.CharacterId == 1);
			Game.Load<LibraryCharacterManager>(Scene.LibraryCharacter, new LibraryCharacterLoadParameter(chara));
			var texts = Host.Player.Texts();
			Assert.Contains(texts, t => t.EndsWith(": " + chara.CharacterName));
			int all = MasterBase<CardMaster>.Load().Count(c => c.CharacterId == 1);
			Assert.Contains(texts, t => t.EndsWith(": 1/" + all));
		}

		// SelectProfileIdol: deciding a card sends player/card/result and the profile card becomes that card.
		[Fact]
		public void SelectProfileIdolSetsTheDecidedCard()
		{
			Game.Start();
			var manager = Game.Load<SelectProfileIdolManager>(Scene.SelectProfileIdol);
			UserCard card = Player.Instance.UserCardList.Last();
			Invoke(manager, "onDecided", new CardListData(card, new CardListSelectConfig { CanSelectUseUnit = true, CanSelectEventUnit = true, CanSelectUseProfile = true }));
			Host.Player.StepUntil(() => Player.Instance.UserStatus.profileCardId == card.userCardId, 600);
			Assert.Equal(card.userCardId, Player.Instance.UserStatus.profileCardId);
			Assert.Equal(card.cardId, Me.ProfileCardId);
		}

		// IdolList's move (dormitory/move, as moveConnection sends it): a card leaves the player's list for a dormitory
		// and comes back; a card in a unit stays.
		[Fact]
		public void DormitoryMoveKeepsRoomAndUnits()
		{
			Game.Start();
			GameServer.CardState card = Game.Server.State.AddCard(Me, 3, (700, 600));
			var res = Request<ResDormitoryMove>(new StringParam<long>("from", 0), new StringParam<long>("to", 1), new ListParam<long>("userCardId", new[] { card.UserCardId }));
			Assert.NotNull(res);
			Assert.Contains(card, Me.Dormitories.Single(d => d.Id == 1).Cards);
			Assert.Equal(Me.Cards.Count, res.userStatus.cardNum);
			res = Request<ResDormitoryMove>(new StringParam<long>("from", 1), new StringParam<long>("to", 0), new ListParam<long>("userCardId", new[] { card.UserCardId }));
			Assert.Equal(card.UserCardId, res.userCardList.Single().userCardId);
			long inUnit = Me.Units.SelectMany(u => u.Slots.Values).First(id => id != 0);
			Assert.Null(Request<ResDormitoryMove>(new StringParam<long>("from", 0), new StringParam<long>("to", 1), new ListParam<long>("userCardId", new[] { inUnit })));
		}

		// Item: one tab a category, each listing the items the player holds (a received present here).
		[Fact]
		public void ItemListsHeldItemsByCategory()
		{
			Game.Start();
			long presentId = Game.Server.State.AddPresent(Me, 2, 1, 2, "test").Id;
			var received = Request<ResPresentResult>(new ListParam<long>("userPresentId", new[] { presentId }), new StringParam<long>("latestUserPresentId", 0),
				new StringParam<long>("latestInterimUserPresentId", 0), new StringParam<long>("sceneType", 0));
			Player.Instance.AddItems(received.userItemList);
			var manager = Game.Load<ItemManager>(Scene.Item);
			var list = (ItemListManager)typeof(ItemManager).GetField("itemListManager", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(manager);
			Assert.Equal(System.Enum.GetValues(typeof(ItemCategory)).Length, list.TabCount);
			var tabs = (System.Collections.Generic.List<System.Collections.Generic.List<ItemListData>>)typeof(TabListManagerBase<ItemListData, ItemScrollList>)
				.GetField("dataList", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(list);
			Assert.Contains(tabs[0], d => d.Master.ItemId == 1);
		}

		// ItemProduceCardSelect (as ProduceLesson's banner loads it): only cards above the lowest rarity, with a type and
		// a trait to raise, are listed.
		[Fact]
		public void ItemProduceCardSelectListsProducibleCards()
		{
			Game.Start();
			var manager = Game.Load<ItemProduceCardSelectManager>(Scene.ItemProduceCardSelect);
			var cards = (System.Collections.Generic.List<UserCard>)typeof(ItemProduceCardSelectManager).GetField("cards", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(manager);
			Assert.NotEmpty(cards);
			Assert.All(cards, c => Assert.True(c.Master.RarityId > 1 && c.Master.CardTypeId != 11));
			Assert.Equal(Player.Instance.UserCardList.Count(c => c.Master.RarityId > 1 && c.Master.CardTypeId != 11 && c.Master.SkillPotential > 0), cards.Count);
		}

		// ItemProduceItemSelect (as a decided card opens it): the card's panel is shown from its potentials.
		[Fact]
		public void ItemProduceItemSelectShowsTheCard()
		{
			Game.Start();
			UserCard card = Player.Instance.UserCardList.First(c => c.Master.RarityId > 1 && c.Master.SkillPotential > 0);
			Game.Load<ItemProduceItemSelectManager>(Scene.ItemProduceItemSelect, new ItemProduceItemSelectLoadParameter(card));
			Assert.NotNull(card.Potential);
			Assert.Contains("cardName: " + card.Master.CardName, Host.Player.Texts());
			Assert.Contains("level: " + card.level + "/" + card.LevelMax, Host.Player.Texts());
		}

		// ItemProduceResult: the item's confirm sends produce/item/result; the answer raises the trait (up to its skill
		// potential, here reached: the skill is got) and the result screen says the card's skill line.
		[Fact]
		public void ItemProduceRaisesTheTraitAndShowsTheResult()
		{
			Game.Start();
			CardMaster master = CardMaster.GetByPK(2);
			Game.Server.State.AddItem(Me, 22, 5);
			var res = Request<ResItemProduceResult>(new StringParam<long>("potentialGroup", master.PotentialGroup), new StringParam<long>("itemId", 22),
				new StringParam<long>("cardTypeId", master.CardTypeId), new StringParam<long>("useNum", 5));
			Assert.NotNull(res);
			Assert.Equal(master.SkillPotential, res.userCardPotential.potentialList[0].potential);
			Assert.Equal(master.SkillPotential, res.beforePotential + res.addPotential);
			Assert.Equal(0, Me.Items.Single(i => i.ItemId == 22).Num);
			Game.Load<ItemProduceResultManager>(Scene.ItemProduceResult, new ItemProduceResultLoadParameter(res, master));
			Assert.True(res.getSkill);
			Assert.Contains("comment: " + master.CardMessageMasterList[(int)CardMessageIndex.SkillGet].Message, Host.Player.Texts());
		}

		// Present: present/main is read and the player's status takes its values.
		[Fact]
		public void PresentReadsTheBox()
		{
			Game.Start();
			Me.FriendPoint += 7;
			Game.Load<PresentManager>(Scene.Present);
			Assert.Equal(Me.FriendPoint, Player.Instance.UserStatus.friendPoint);
		}
	}
}
