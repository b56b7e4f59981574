/*
 * Counts up exp, gold and friend points, reveals the dropped cards, and optionally shows an event
 * point panel. Rare drops are first drawn face down and flipped one by one through rareDropQueue
 * after the last tween ends. onFinish, preceded by the level-up animation when flagged, runs once
 * the final card tween or the flip sequence completes.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class LiveStageResultReward : LiveStageResultPart
{
	[SerializeField]
	private ImageString exp;

	[SerializeField]
	private ImageString gold;

	[SerializeField]
	private ImageString fp;

	[SerializeField]
	private RawImage[] cards;

	[SerializeField]
	private ParticleSystem[] particles;

	[SerializeField]
	private FrameTween eventPanel;

	[SerializeField]
	private ImageString eventRank;

	[SerializeField]
	private ImageString eventPoint;

	[SerializeField]
	private FrameTween numberUpdateStartTween;

	[SerializeField]
	private FrameTween lastTween;

	[SerializeField]
	private LevelUpAnimationManager levelUpAnim;

	private LiveStageResultManager.Data data;

	private Action onFinish;

	private TaskQueue rareDropQueue;

	private Texture2D cardBackTexture;

	public override void Initialize(LiveStageResultManager.Data data, Action onFinish)
	{
		this.data = data;
		this.onFinish = onFinish;
		this.exp.Initialize(ImageString.Type.LiveStageScoreBlue);
		this.exp.SetText(0);
		this.gold.Initialize(ImageString.Type.LiveStageScoreBlue);
		this.gold.SetText(0);
		this.fp.Initialize(ImageString.Type.LiveStageScoreBlue);
		this.fp.SetText(0);
		NetworkModel.GetCardForLiveStageResult[] cardList = data.Result.getCardList;
		// The card back texture is queued before any card texture, so it is ready when a rare
		// card's load callback swaps it in.
		if (cardList.Any((NetworkModel.GetCardForLiveStageResult c) => c.rareFlg))
		{
			this.rareDropQueue = new TaskQueue();
			data.Task.EnqueueLoadTexture(CardMaster.GetCardFileName(0L), delegate(Texture2D t)
			{
				this.cardBackTexture = t;
			});
		}
		for (int i = 0; i < cardList.Length; i++)
		{
			// cards and particles need at least as many entries as cardList.
			RawImage img = this.cards[i];
			NetworkModel.GetCardForLiveStageResult getCard = cardList[i];
			ParticleSystem particle = this.particles[i];
			data.Task.EnqueueLoadTexture(CardMaster.GetCardFileName(getCard.cardId), delegate(Texture2D t)
			{
				img.gameObject.SetActive(true);
				img.texture = t;
				if (getCard.rareFlg)
				{
					// Keeps the real face for the flip before the image is set to the card back.
					Texture cardTexture = img.texture;
					this.rareDropQueue.Enqueue(delegate
					{
						SoundManager.Instance.PlaySE(SE.ItemProduceGetSkill, false, 0f);
						base.StartCoroutine(GameUtility.FlipCard(img, cardTexture, new Action(this.rareDropQueue.Next)));
					});
					this.rareDropQueue.Enqueue(delegate
					{
						particle.gameObject.SetActive(true);
						this.rareDropQueue.Next();
					});
					img.texture = this.cardBackTexture;
				}
			});
		}
		this.numberUpdateStartTween.OnShowFinish.AddListener(delegate
		{
			this.exp.StartNumberAnimation(20, 0, (int)data.Result.getExp, null);
			this.gold.StartNumberAnimation(20, 0, (int)data.Result.getMoney, null);
			this.fp.StartNumberAnimation(20, 0, (int)data.Result.getFriendPoint, null);
		});
		NetworkModel.EventPointInfo info = data.Result.eventPointInfo;
		// Shown only when there is no event part, since event types show points in their own part.
		if (info != null && data.EventType == LiveStageResultManager.EventType.None)
		{
			this.eventPanel.gameObject.SetActive(true);
			this.lastTween = this.eventPanel;
			this.eventRank.Initialize(ImageString.Type.LiveStageScore36);
			this.eventRank.SetText(0);
			this.eventPoint.Initialize(ImageString.Type.LiveStageScore36);
			// Counts from the total before this play; e.g. a total of 1500 with 200 gained runs
			// from 1300 to 1500.
			long pointFrom = info.userEventPoint - info.getUserEventPoint;
			this.eventPoint.SetText(pointFrom);
			this.eventPanel.OnShowFinish.AddListener(delegate
			{
				this.eventRank.StartNumberAnimation(20, 0, (int)info.userEventRanking, null);
				this.eventPoint.StartNumberAnimation(20, (int)pointFrom, (int)info.userEventPoint, null);
			});
		}
		// When cards exist, the last card's tween replaces the event panel as the trigger.
		if (cardList.Length > 0)
		{
			this.lastTween = this.cards[cardList.Length - 1].GetComponent<FrameTween>();
		}
		if (this.rareDropQueue == null)
		{
			this.lastTween.OnShowFinish.AddListener(new UnityAction(this.onCardAnimationFinish));
		}
		else
		{
			// Enqueued after every card load, so onCardAnimationFinish lands behind all the flip
			// steps in rareDropQueue.
			data.Task.Enqueue(delegate
			{
				this.rareDropQueue.Enqueue(new Action(this.onCardAnimationFinish));
				data.Task.Next();
			});
			this.lastTween.OnShowFinish.AddListener(new UnityAction(this.rareDropQueue.Start));
		}
	}

	private void onCardAnimationFinish()
	{
		if (this.data.Result.levelUpFlg)
		{
			this.levelUpAnim.Play();
		}
		this.onFinish();
	}
}
