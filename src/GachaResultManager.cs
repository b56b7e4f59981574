/*
 * Lays out and animates the drawn cards on the result screen, then hands off to the load
 * parameter's popups. Input stays blocked from the start of the card tweens until 0.3 seconds
 * after the last card's callback, and only then does ShowPopup run. If the response has a next
 * gacha, the repurchase setup and the message bar use it. Without one, the friend point count is
 * shown instead.
 */
using System.Collections.Generic;
using System.Linq;
using Donuts.Common;
using UnityEngine;
using UnityEngine.UI;

public class GachaResultManager : GachaResultManagerBase
{
	private const int OneLineLayoutCardsNum = 4;

	private const int TwoLineLayoutCardsNum = 11;

	private const float AfterCardAnimationWaitTime = 0.3f;

	[SerializeField]
	private GachaResultCard cardBase;

	[SerializeField]
	private RectTransform cardContainer;

	[SerializeField]
	private Transform upperCardContainer;

	[SerializeField]
	private Transform centerCardContainer;

	[SerializeField]
	private Transform lowerCardContainer;

	private List<GachaResultCard> resultCards;

	protected override void initialize()
	{
		sceneTitleText.text = p.SceneTitle;
		createCards();
		setStatusBar();
		// A copy: setResource adds the counts, and a return to this scene (from the coin shop) reads the parameter again.
		ResourceNum = new Dictionary<string, long>(p.ResourceNum);
		NetworkModel.Gacha[] res = ((p.Res.gacha != null) ? new NetworkModel.Gacha[1]
		{
			p.Res.gacha
		} : new NetworkModel.Gacha[0]);
		setResource(p.Res.userStatus.friendPoint, p.Res.isSale, p.Res.cautionMessage, res);
		setupRepurchaseButton();
		if (p.Res.gacha == null)
		{
			// Shows the copied count with thousands separators, so 12345 becomes 12,345.
			statusNumber.text = ResourceNum[PaymentType.FriendPoint.ToString()].ToString("#,0");
		}
		startTask(delegate
		{
			// During the tutorial, the mypage button ends the tutorial instead of doing its usual
			// action. A pointer is shown on the button after the dialogue plays.
			if (SingletonBase<global::TutorialManager>.Instance.InTutorial)
			{
				mypageButton.onClick.RemoveAllListeners();
				mypageButton.onClick.AddListener(delegate
				{
					SingletonMonoBehaviour<TutorialPointerManager>.Instance.Hide();
					SingletonBase<global::TutorialManager>.Instance.EndTutorial();
				});
				SingletonBase<global::TutorialManager>.Instance.PlayADV(delegate
				{
					SingletonMonoBehaviour<TutorialPointerManager>.Instance.ShowForClickButton(mypageButton.gameObject);
				}, true);
			}
			if (p.Res.gacha != null)
			{
				chanceEndTime = p.Res.chanceEndTime;
				overwriteMessageBar(p.Res.gacha);
			}
			messageBar = null;
			SE obj = (p.GetCards.Where((NetworkModel.GetCard c) => c.Master.Rarity.HasPlatinum()).Any() ? SE.GachaResultPlatinum : SE.BlingPackageNormal);
			SoundManager.Instance.PlaySE(obj);
			resultCards.ForEach(delegate(GachaResultCard c)
			{
				c.PlayTween();
			});
			InputBlocker.Instance.Block();
		});
	}

	private void createCards()
	{
		int length = p.GetCards.Length;
		// Up to 4 cards use one centered row, and more cards are split over two rows. Only more
		// than 11 cards enable scrolling and the arrows. Between 5 and 10 cards, the container is
		// centered.
		upperCardContainer.gameObject.SetActive(length > 4);
		scrollRect.enabled = length > 11;
		arrowContainer.SetActive(length > 11);
		if (4 < length && length < 11)
		{
			cardContainer.SetAnchor(TextAnchor.MiddleCenter, true);
			cardContainer.anchoredPosition = Vector2.zero;
		}
		resultCards = p.GetCards.Select(delegate(NetworkModel.GetCard cardInfo, int index)
		{
			GachaResultCard card = Object.Instantiate(cardBase);
			card.SetData(cardInfo, index, delegate
			{
				// The last card is found by reference to the final array element.
				if (cardInfo == p.GetCards.LastOrDefault())
				{
					resultCards.ForEach(delegate(GachaResultCard c)
					{
						c.Glow(false);
					});
					StartCoroutine(GameUtility.WaitSeconds(delegate
					{
						InputBlocker.Instance.Release();
						p.ShowPopup();
					}, 0.3f));
				}
			});
			if (length <= 4)
			{
				card.transform.SetParent(centerCardContainer, false);
			}
			else if (index % 2 == 0)
			{
				card.transform.SetParent(lowerCardContainer, false);
			}
			else
			{
				card.transform.SetParent(upperCardContainer, false);
			}
			return card;
		}).ToList();
		Object.Destroy(cardBase.gameObject);
	}
}
