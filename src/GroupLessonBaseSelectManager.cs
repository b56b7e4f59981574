/*
 * Runs the scene for choosing the base idol. It lists owned cards minus the partners already
 * chosen and previews the lesson cost for the highlighted card. When a card is decided, it stores
 * that card's id in the session, where getBaseCard reads it, and goes back.
 */
using System;
using System.Linq;
using UnityEngine;

public class GroupLessonBaseSelectManager : GroupLessonBase {

	protected override Title title {
		get { return Title.LessonIdolSelection; }
	}

	void Start () {		
		StatusBar status = null;

		StatusBar.CreateInstance(initTask, (s) => {
			status = s;
			status.transform.SetParent(transform, false);
			status.AddItem(StatusItem.Type.Members, Player.Instance.UserCardList.Length, Player.Instance.UserStatus.maxCardNum);
			// The cost shows 0 until a card is picked up.
			status.AddItem(StatusItem.Type.TotalLessonG, 0L, 0L);
			status.AddItem(StatusItem.Type.PossesedG, Player.Instance.UserStatus.money, 0L);
		});

		var partners = getPartners();
		var cards = Player.Instance.UserCardList.Except(partners);
		CardListPage.CreateInstance(initTask, cards, cardList => {
			cardList.transform.SetParent(transform, false);
			cardList.ListManager.Config.IsMultiSelect = false;
			cardList.ListManager.Config.CanSelectLevelMax = false;
			cardList.ListManager.Config.CanSelectUseProfile = true;
			cardList.ListManager.Config.CanSelectUseUnit = true;
			cardList.ListManager.Config.CanSelectEventUnit = true;

			// Cards that are not selectable are ignored, so the session and the scene stay as they
			// are.
			cardList.ListManager.OnDecided += (card) => {
				if (card.IsSelectable) {
					Player.Instance.SetSession(SessionKey.GroupLessonBase, card.Card.userCardId);
					SceneManager.Instance.Back();
				}
			};

			cardList.ListManager.OnPickuped += (card) => {
				// status is the variable assigned in the status bar callback that was enqueued
				// earlier on initTask. The cost uses the partners read at scene start.
				status.ChangeValue(StatusItem.Type.TotalLessonG, calculateCost(card.Card, partners));
			};
		});

		startTask();
	}
}
