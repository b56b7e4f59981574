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

		// Library: library/main marks the characters the player holds a card of; the first in sort order is shown.
		[Fact]
		public void LibraryShowsTheHeldCharacter()
		{
			Game.Start();
			Game.Load<LibraryManager>(Scene.Library);
			string first = MasterBase<CharacterMaster>.Load().OrderBy(m => m.SortName).First().CharacterName;
			Assert.Contains("infoName: " + first, Host.Player.Texts());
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
