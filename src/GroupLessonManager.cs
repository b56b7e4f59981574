/*
 * Runs the group lesson screen. It reads the base card and partners and fills the shared status
 * bar and buttons through initTask. On the start button it checks money, rarity and same-card
 * conditions through popups before calling the group lesson API. On success it updates the local
 * player data and loads the result scene with the before and after state. When the scene is
 * reached with a result parameter, it shows the idol detail popup and, if seventh points rose, a
 * seventh point popup.
 */
using NetworkModel;
using System;
using System.Linq;
using UnityEngine;

public class GroupLessonManager : GroupLessonBase {
	
	[SerializeField]
	private CommonLessonManager commonManager;
	[SerializeField]
	private IdolPanel idolPanel;
	[SerializeField]
	private PartnersPanel partnersPanel;

	NetworkModel.UserCard baseCard;

	protected override Title title {
		get { return Title.GroupLesson; }
	}

	void Start () {
		baseCard = getBaseCard();
		var partners = getPartners();

		// Keeps the card for the result popup, because baseCard may be cleared just below.
		NetworkModel.UserCard popupCard = baseCard;

		// A card already at BreakMaxLevel is dropped as the base and its session entry is deleted,
		// so the screen opens with no base selected.
		if (baseCard != null && baseCard.level == baseCard.Master.BreakMaxLevel) {
			baseCard = null;
			Player.Instance.DeleteSession(SessionKey.GroupLessonBase);
		}

		commonManager.SetGroupLessonStatusBar(initTask, calculateCost(baseCard, partners));
		// Must be added before SetButton, which takes the delegate's current value for the start
		// button.
		commonManager.OnLessonStart += onTapStartLesson;
		commonManager.SetButton(initTask);

		// Enqueued after SetButton's work, so LessonStartButton exists when this runs.
		initTask.Enqueue(() => {
			if (baseCard == null || partners.Length == 0) {
				commonManager.LessonStartButton.Disable();
			}
			initTask.Next();
		});

		idolPanel.Initialize(initTask, baseCard);
		partnersPanel.Initialize(initTask, baseCard, partners);

		startTask(() => {
			Ticker.IsEnabled = true;
			var param = SceneManager.Instance.LoadParameter as GroupLessonResultLoadParameter;
			if (param == null) {
				return;
			}

			SceneManager.Instance.ChangeBackParameter(null);

			TaskQueue task = new TaskQueue();
			// The popups run one after another, and each one's OnClose advances the queue.
			task.Enqueue(() => {
				BasePopUp<IdolDetailPopup>.CreateInstance((popup) => {
					popup.Manager.SetUserCard(
						popupCard,
						popup.Show,
						false);
					popup.OnClose += task.Next;
				});
			});

			// oldSeventhPoint was saved before the result overwrote the status, so this difference
			// is what the lesson gained.
			long newSeventhPoint = Player.Instance.UserStatus.seventhPoint - param.oldSeventhPoint;
			if (newSeventhPoint > 0L)
			{
				task.Enqueue(() => {
					BasePopUp<SeventhPointPopup>.CreateInstance((popup) => {
						popup.SetData(param.oldSeventhPoint);
						popup.Show();
						popup.OnClose += task.Next;
					});
				});
			}
			task.Start();
		});
	}

	public void UpdatePartner() {
		var partners = partnersPanel.GetPartners();
		// Uses the current baseCard, which is null when no base is chosen, and then the cost is 0.
		commonManager.Bar.ChangeValue(StatusItem.Type.TotalLessonG, calculateCost(baseCard, partners));
		idolPanel.Calculate(partners);

		if (partners.Length == 0) {
			commonManager.LessonStartButton.Disable();
		}
	}

	public void LoadSceneWithParameter(Scene scene) {
		// The current partners go both to the next scene and into the back parameter, where
		// getPartners reads a GroupLessonLoadParameter.
		var param = new GroupLessonLoadParameter(partnersPanel.GetPartners());
		SceneManager.Instance.ChangeBackParameter(param);
		SceneManager.Instance.LoadScene(scene, param);
	}

	private void onTapStartLesson() {
		var partners = partnersPanel.GetPartners();
		int cost = calculateCost(baseCard, partners);
		int money = (int)Player.Instance.UserStatus.money;
		if (cost > money) {
			BasePopUp<SimplePopup>.CreateInstance((popup) => {
				popup.AddTopInformation(MessageID.GroupLessonErrorNoMoney);
				// The after value, money - cost, is negative and shows the shortfall.
				popup.AddBeforeAfterArea(PopupPartBeforeAfter.Type.Gold, money, money - cost);
				popup.AddButton(MessageID.ButtonLabelOK, null);
			});
			return;
		}

		// Gold also counts as Silver or above, so any Gold partner brings up the Gold warning
		// instead of the Silver one.
		bool isRarityOver = partners.Any(p => p.Master.Rarity >= Rarity.Silver);
		bool containsGold = partners.Any(p => p.Master.Rarity >= Rarity.Gold);
		if (isRarityOver) {
			BasePopUp<SimplePopup>.CreateInstance((popup) => {
				popup.AddTitle();
				popup.AddTopInformation(containsGold ? MessageID.GroupLessonWarningContainsGold : MessageID.GroupLessonWarningContainsSilver);

				int sum = partners.Sum(d => d.Master.Payback_7thpt);
				if (sum > 0) {
					// Shows the partner count out of 30 beside the total seventh point payback;
					// the area is left out when the sum is 0.
					popup.AddLessonOrSellArea(partners.Length + "/" + 30, 0, sum);
				}

				popup.AddButton(MessageID.ButtonLabelYes, () => {
					confirmSpecialLessonAvailable(partners);
				}, MessageID.ButtonLabelNo, null);
			});
		} else {
			confirmSpecialLessonAvailable(partners);
		}
	}

	private void confirmSpecialLessonAvailable(NetworkModel.UserCard[] partners) {
		// Warns when the base card is not special and a partner has the same cardId. Yes goes on
		// to the lesson; No just closes the popup.
		if (!baseCard.Master.IsSpecial
			&& partners.Any(p => p.cardId == baseCard.cardId))
		{
			BasePopUp<SimplePopup>.CreateInstance((popup) => {
				popup.AddTitle();
				popup.AddTopInformation(MessageID.GroupLessonWarningContainsSpecialLessonAvailable);
				popup.AddButton(MessageID.ButtonLabelYes, () => showResult(partners), MessageID.ButtonLabelNo, null);
			});
		} else {
			showResult(partners);
		}
	}

	private void showResult(NetworkModel.UserCard[] partners) {
		// The Ticker stays off while the request is pending and is turned back on only on error;
		// on success the scene changes.
		Ticker.IsEnabled = false;

		long[] partnerIds = partners.Select(c => c.userCardId).ToArray();
		var request = Donuts.Network.ApiClient.Instance.MakeRequest<ResGroupLessonResult>(
			new Donuts.Network.StringParam<long>("baseUserCardId", baseCard.userCardId),
			new Donuts.Network.ListParam<long>("useUserCardId", partnerIds));
		request.OnSuccess += (res) => {
			// Read before the status is overwritten, so the result scene can show the gain.
			int oldSeventhPoint = (int)Player.Instance.UserStatus.seventhPoint;
			Copier.CopyProperty(res.userStatus, Player.Instance.UserStatus);

			// old must be copied before res.userCard overwrites baseCard, so the result keeps the
			// before state.
			var old = new UserCard();
			Copier.CopyProperty(baseCard, old);
			Copier.CopyProperty(res.userCard, baseCard);
			// The partners were used up by the lesson, so they are removed from the local card
			// list.
			Player.Instance.RemoveCards(partnerIds);

			var param = new GroupLessonResultLoadParameter(old, baseCard, partners, oldSeventhPoint, res);
			SceneManager.Instance.LoadScene(Scene.GroupLessonResult, param);
		};
		request.OnError += (_) => {
			Ticker.IsEnabled = true;
		};
		StartCoroutine(request.Connect());
	}
}
