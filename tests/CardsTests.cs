using System.Linq;
using Donuts.Network;
using NetworkModel;
using UnityEngine.EventSystems;
using Xunit;

namespace Tests
{
	// The card and item screens (issue 22), each reached as a player reaches it (a MyPage button, or loaded as the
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
			Assert.True(Host.Player.Tap(name, index), "no " + name);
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

		// Steps until the popup of that kind has gone (hidden and destroyed).
		static void Closed<T>() where T : UnityEngine.Object
		{
			Assert.True(Host.Player.StepUntil(() => UnityEngine.Object.FindObjectOfType<T>() == null, 600));
		}

		// A card in no unit, as the present box gives one: sent as a present and received (present/result).
		static UserCard GiveCard(long cardId)
		{
			long presentId = Game.Server.State.AddPresent(Me, 1, cardId, 1, "test").Id;
			ResPresentResult res = null;
			var request = ApiClient.Instance.MakeRequest<ResPresentResult>(new ListParam<long>("userPresentId", new[] { presentId }),
				new StringParam<long>("latestUserPresentId", 0), new StringParam<long>("latestInterimUserPresentId", 0), new StringParam<long>("sceneType", 0));
			request.OnSuccess += r => res = r;
			SceneManager.Instance.StartCoroutine(request.Connect());
			Assert.True(Host.Player.StepUntil(() => res != null, 600));
			Player.Instance.AddCards(res.userCardList);
			Player.Instance.AddCardPotentials(res.userCardPotential);
			Copier.CopyProperty(res.userStatus, Player.Instance.UserStatus);
			return Player.Instance.UserCardList.Single(c => c.userCardId == res.userCardList[0].userCardId);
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
			Assert.Equal(cards.Length + "/" + Player.Instance.UserStatus.maxCardNum, Status("ไอดอลในสังกัด:").Substring("value: ".Length));
			Assert.Equal(cards.Length, Host.Player.Texts().Count(t => t.StartsWith("statusLabel: ")));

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
			Assert.Equal(cards.Count(c => c.Master.CardTypeMaster.LiveCardType == type), Host.Player.Texts().Count(t => t.StartsWith("statusLabel: ")));

			// Back to all cards in the order they came.
			FilterType(null);
			Tap("button", 1);
			Tap("reset");
			Tap("ok");
			Closed<CardSortFilterPopup>();
			Assert.Equal(cards.Length, Host.Player.Texts().Count(t => t.StartsWith("statusLabel: ")));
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
			Tap("0");
			Assert.Equal("value: 1/30", Status("ไอดอลที่เลือก:"));
			Tap("CommandButton(Clone)", 2);
			Tap("moveButton", 0);
			// The player's first dormitory (dormitory/list made it).
			GameServer.DormitoryState dormitory = Me.Dormitories.Single(d => d.Id == 1);
			Tap("CanvasButton");
			Assert.True(Host.Player.StepUntil(() => Host.Player.Texts().Contains("value: " + (held - 1) + "/100"), 600));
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
			Tap("CanvasButton");
			Closed<SimplePopup>();
			Assert.Equal("Rooms A", dormitory.Name);
			Assert.Equal("Rooms A", UnityEngine.Object.FindObjectsOfType<UnityEngine.UI.InputField>().Single(f => f.name == "name").text);

			// Out again: the group is Idols, Check All, Move, Out.
			Tap("0");
			Tap("CommandButton(Clone)", 3);
			Tap("CanvasButton");
			Assert.True(Host.Player.StepUntil(() => Player.Instance.UserCardList.Any(c => c.userCardId == card.userCardId), 600));
			Assert.DoesNotContain(dormitory.Cards, c => c.UserCardId == card.userCardId);
			Assert.Contains("currentNum: 0/" + dormitory.MaxNum, Host.Player.Texts());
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
			Game.ToMyPage();
		}
	}
}
