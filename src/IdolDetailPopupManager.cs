/*
 * Fills an idol card's detail popup from a user card, a bare card master or another player's
 * shared card, and switches three tabs between message and status, live skills, and the potential
 * list. Most setup runs through one TaskQueue, in this order: Initialize queues the tab wiring,
 * SetMaster queues the card image, setPotential queues the list build, and the caller's callback
 * goes last before Start. Each queued step calls Next to let the following one run. The tab step
 * reads the master when it runs, and it only runs after SetMaster has stored the master and
 * started the queue. From the potential list, a user card's type can be changed after a
 * confirmation popup; this plays a separate animation and then refreshes the view, and LockChanged
 * and TypeChanged let the caller see such changes.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using NetworkModel;
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// アイドル詳細ポップの管理クラス
/// </summary>
public class IdolDetailPopupManager : MonoBehaviour
{
	[SerializeField] private TabManager tabManager;
	[SerializeField] private Sprite[] tabLabels;

	[SerializeField] private PotentialListManager potentialListManager;
	/// <summary>
	/// Position handed to MakeList when the potential list is first built.
	/// </summary>
	private const int ListPositionX = 153;
	private const int ListPositionY = -26;

	[SerializeField] private CardSection cardSection;
	[SerializeField] private Button evolutionButton;
	[SerializeField] private IdolDetailMessage cardMessage;
	[SerializeField] private IdolDetailStatus status;
	[SerializeField] private Image rarity;
	[SerializeField] private Sprite[] raritySprites;
	[SerializeField] private IdolDetailLiveSkill liveSkill;
	[SerializeField] private CanvasButton button;
	[SerializeField] private Button closeButton;
	[SerializeField] private GameObject messageBarContainer;
	[SerializeField] private MessageBar messageBar;
	[SerializeField] private Button locked;
	[SerializeField] private Sprite lockedSpriteOn;
	[SerializeField] private Sprite lockedSpriteOff;

	private UserCard userCard;
	private CardMaster master;
	private CardMaster evolvedMaster;
	/// <summary>
	/// Shared by Initialize, SetMaster and setPotential; queued steps run in order and each
	/// advances the queue by calling Next.
	/// </summary>
	private TaskQueue task = new TaskQueue();

	public IdolDetailPopup BasePopUp { get; private set; }
	public TabManager Tabs
	{
		get
		{
			return this.tabManager;
		}
	}
	/// <summary>
	/// Set on any tap of the lock button and never cleared here, so the caller sees a toggle even
	/// if the lock was toggled back.
	/// </summary>
	public bool LockChanged { get; private set; }
	/// <summary>
	/// Set only when the type-change animation has finished and the card data has been refreshed.
	/// </summary>
	public bool TypeChanged { get; private set; }

	public void Initialize(IdolDetailPopup basePopUp)
	{
		this.BasePopUp = basePopUp;

		this.closeButton.onClick.AddListener(basePopUp.Hide);
		this.closeButton.AddCancelSE();

		// Queued rather than run now, because it reads this.master, which SetMaster stores before
		// starting the queue.
		task.Enqueue(() =>
		{
			this.tabManager[TabLocation.First].AddDelegate(() =>
			{
				this.liveSkill.gameObject.SetActive(false);
				this.potentialListManager.HideList();
				this.cardMessage.gameObject.SetActive(true);
				this.status.gameObject.SetActive(true);
			});
			this.tabManager[TabLocation.First].SetLabel(tabLabels[0]);

			this.tabManager[TabLocation.Second].AddDelegate(() =>
			{
				this.status.gameObject.SetActive(false);
				this.potentialListManager.HideList();
				this.cardMessage.gameObject.SetActive(true);
				this.liveSkill.gameObject.SetActive(true);
			});
			this.tabManager[TabLocation.Second].SetLabel(tabLabels[1]);

			this.tabManager[TabLocation.Third].AddDelegate(() =>
			{
				this.cardMessage.gameObject.SetActive(false);
				this.status.gameObject.SetActive(false);
				this.liveSkill.gameObject.SetActive(false);
				this.potentialListManager.ShowList();
			});
			this.tabManager[TabLocation.Third].SetLabel(tabLabels[2]);

			// Checked once at setup; SetMaster shows or hides this tab again for each card it
			// displays.
			if (!this.master.HasPotentialTab()) this.tabManager[TabLocation.Third].Hide();

			this.task.Next();
		});
	}

	public void SetUserCard(UserCard userCard, Action callback, bool isNew = false)
	{
		this.userCard = userCard;
		// userCard is stored first so SetMaster takes the user-card branch for status and
		// potential data.
		SetMaster(userCard.Master, callback, isNew);

		this.locked.image.sprite = userCard.Locked ? lockedSpriteOn : lockedSpriteOff;
		this.locked.gameObject.SetActive(true);
		this.locked.onClick.AddListener(() =>
		{
			LockChanged = true;
			userCard.Locked = !userCard.Locked;
			this.locked.image.sprite = userCard.Locked ? lockedSpriteOn : lockedSpriteOff;
			SoundManager.Instance.PlaySE(SE.ButtonTap);

			// Locking disables the action button, but only while the button is shown and outside
			// the tutorial; for example, locking a card greys out its Trade button.
			if (this.button.gameObject.activeSelf && !TutorialManager.Instance.InTutorial)
			{
				this.button.IsEnabled = !userCard.Locked;
			}
		});
	}

	/// <summary>
	/// Queues the image step, fills text, status and potential data at once, then queues callback
	/// and starts the queue. isLevelMax and sparkleTime only matter when no user card is set.
	/// </summary>
	public void SetMaster(CardMaster cardMaster, Action callback, bool isNew = false, bool isSold = false, bool isLevelMax = false, long sparkleTime = 0)
	{
		this.master = cardMaster;

		this.task.Enqueue(() =>
		{
			this.setImage();

			if (isNew)
			{
				this.cardSection.ShowNewMark();
			}

			if (isSold)
			{
				this.cardSection.ShowSellIcon();
			}

			this.task.Next();
		});

		this.setCommonPart();

		if (this.userCard != null)
		{
			this.status.SetData(userCard);
		}
		else
		{
			this.status.SetData(this.master, isLevelMax);

			// A sparkleTime of zero or less skips the max-level sparkle.
			if (sparkleTime > 0)
			{
				this.status.ApplySparkleToMaxLevel(sparkleTime);
			}
		}

		if (this.master.HasPotentialTab())
		{
			this.tabManager[TabLocation.Third].Show();
			// A null potential builds a display-only list with zero progress and no type-change
			// actions.
			this.setPotential(this.userCard == null ? null : this.userCard.Potential);
		}
		else
		{
			this.tabManager[TabLocation.Third].Hide();
			// If the hidden tab was selected, selection falls back to the first tab so no panel is
			// left open for a hidden tab.
			if (this.tabManager[TabLocation.Third].IsSelected)
			{
				this.tabManager[TabLocation.First].Select();
			}
		}

		this.task.Enqueue(callback);
		this.task.Start();
	}

	/// <summary>
	/// 共有デッキのカード詳細を見た時用
	/// </summary>
	/// <param name="card">Card.</param>
	public void SetPlayerCard(PlayerUnitCard card)
	{
		// An unknown card id returns here without calling SetMaster, so the queue is not started.
		this.master = CardMaster.GetByPK(card.cardId);
		if (this.master == null) return;

		// The callback runs after the queued steps, so it overrides the master-based status with
		// the shared card's own level, HP, ATK, experience and intimacy, and hides the potential
		// tab.
		this.SetMaster(this.master, () =>
		{
			this.tabManager[TabLocation.Third].Hide();
			this.status.SetData(card);
		});
	}

	#region setting

	/// <summary>
	/// カードで共通の項目を設定する
	/// </summary>
	private void setCommonPart()
	{
		// Message index 0 is used here; after a type change, playTypeChange shows index 5 instead.
		var cardMessage = this.master.CardMessageMasterList[0];
		this.cardMessage.Message.text = cardMessage.Message;

		// rarity
		this.rarity.sprite = this.raritySprites[this.master.RarityId];

		// live skill
		this.liveSkill.LiveMemberSkillName.text = this.master.LiveSkillMemberMaster.SkillName;
		this.liveSkill.LiveMemberSkillDescription.text = this.master.LiveSkillMemberMaster.Description;
		this.liveSkill.LiveLeaderSkillName.text = this.master.LiveSkillLeaderMaster.SkillName;
		this.liveSkill.LiveLeaderSkillDescription.text = this.master.LiveSkillLeaderMaster.Description;
	}

	/// <summary>
	/// カード画像を設定する
	/// </summary>
	private void setImage()
	{
		// Cleared first because setImage runs on every SetMaster call and after a type change;
		// without this, one tap would fire several animations and fetches.
		this.cardSection.Card.onClick.RemoveAllListeners();
		this.cardSection.Card.onClick.AddListener(() =>
		{
			this.cardSection.Animate();
			cardSection.FetchLargeImage(this.master);
		});
		ResourceManager.Instance.LoadTexture(this.master.GetCardFileName(), (Texture2D t) =>
		{
			cardSection.SetTexture(t);
		});
	}

	/// <summary>
	/// Used after evolve so the previewed evolved card does not open a large image.
	/// </summary>
	public void DisableFetchLargeImage()
	{
		this.cardSection.Card.onClick.RemoveAllListeners();
	}

	/// <summary>
	/// 可能性を設定する
	/// </summary>
	/// <param name="potential">Potential.</param>
	private void setPotential(UserCardPotential potential)
	{
		var potentialGroup = this.master.PotentialGroup;
		var data = new List<PotentialListData>();
		// Every card sharing the potential group becomes one list row, the current card included;
		// IsCurrentType marks that one.
		var otherMasters = CardMaster.FindAll(m => m.PotentialGroup == potentialGroup);


		foreach (var otherMaster in otherMasters)
		{
			PotentialListData listData = null;
			if (potential == null)
			{
				listData = new PotentialListData(otherMaster, 0, false);
			}
			else
			{
				// First throws if the user's potential has no entry for a type in the group, so
				// every group member needs one.
				var p = potential.potentialList.First(m => m.cardTypeId == otherMaster.CardTypeId).potential;
				// Casting to float keeps the division fractional: a potential of 30 against a
				// SkillPotential of 60 gives 0.5.
				var fraction = (float) p / otherMaster.SkillPotential;
				// Completion is judged against TypePotential, a separate threshold from the
				// SkillPotential used for the fraction.
				var isComplete = p >= otherMaster.TypePotential;
				listData = new PotentialListData(otherMaster, fraction, isComplete);
				var cardTypeMaster = otherMaster.CardTypeMaster;
				// cardTypeMaster and listData are fresh locals per iteration, so each row's
				// callback targets its own type.
				listData.TypeChangeCallback += () => this.TypeChangeCallBack(cardTypeMaster, listData);
			}

			listData.IsCurrentType = this.master.CardId == otherMaster.CardId;
			data.Add(listData);
		}

		task.Enqueue(() =>
		{
			// A null result means the list has not been built yet, so it is created and then
			// hidden until the third tab is picked.
			if (potentialListManager.GetAllData() == null)
			{
				potentialListManager.MakeList(
					data,
					() =>
					{
						this.potentialListManager.HideList();
						this.task.Next();
					},
					ListPositionX,
					ListPositionY);
			}
			else
			{
				if (tabManager[TabLocation.Third].IsSelected)
				{
					potentialListManager.Reload(data, this.task.Next, false);
				}
				else
				{
					// With another tab showing, the list is shown only for the reload and hidden
					// again so it does not cover the visible panel.
					potentialListManager.ShowList();
					potentialListManager.Reload(data, this.task.Next, false);
					potentialListManager.HideList();
				}
			}
		});
	}

	/// <summary>
	/// タイプ変えた時のボタンにつける処理
	/// </summary>
	/// <param name="cardTypeMaster">Card type master.</param>
	/// <param name="data">Data.</param>
	private void TypeChangeCallBack(CardTypeMaster cardTypeMaster, PotentialListData data)
	{
		// Asks for confirmation; only the Yes button carries an action, and No adds none here.
		global::BasePopUp<SimplePopup>.CreateInstance(popup =>
		{
			popup.AddTopInformation(MessageID.IdolDetailTypeChange,
				this.master.CardTypeMaster.TypeName,
				cardTypeMaster.TypeName);

			popup.AddBottomInformation(MessageID.IdolDetailTypeChangeWarning, TextAnchor.MiddleLeft);

			popup.AddButton(MessageID.ButtonLabelYes, () =>
			{
				this.playTypeChange(cardTypeMaster);
				this.potentialListManager.EnableAll();
				// The chosen row is marked current at once; the card data itself is refreshed when
				// the animation finishes.
				data.IsCurrentType = true;
			}, MessageID.ButtonLabelNo);
		}, PopUpAlphaType.Light);
	}

	/// <summary>
	/// タイプ変更演出を流す
	/// </summary>
	/// <param name="cardTypeMaster">Card type master.</param>
	private void playTypeChange(CardTypeMaster cardTypeMaster)
	{
		ResourceManager.Instance.InstantiatePrefab<TypeChangeManager>("TypeChange", (TypeChangeManager tc) =>
		{
			// The row button's world position is passed to the animation as an offset for its
			// button effect.
			var node = potentialListManager.GetNodeByTypeId(cardTypeMaster.CardTypeId);
			Vector3 buttonPosition = node.transform.position;
			tc.Initialize(this.userCard, cardSection, buttonPosition);
			tc.Play(
				cardTypeMaster.CardTypeId,
				() =>
				{
					this.TypeChanged = true;
					// By now TypeChangeManager has copied the server's card into userCard, so its
					// Master belongs to the new type.
					master = this.userCard.Master;
					var cardMessage = this.master.CardMessageMasterList[5];
					this.cardMessage.Message.text = cardMessage.Message;
					this.setImage();
					this.status.SetData(this.userCard);
					potentialListManager.UpdateList();
				});
		});
	}

	/// <summary>
	/// 送信ボタンの設定
	/// </summary>
	/// <param name="messageId">Message identifier.</param>
	/// <param name="callback">Callback.</param>
	private void setButton(MessageID messageId, Action callback)
	{
		this.button.gameObject.SetActive(true);
		this.button.SetType(messageId);
		// Uses +=, so each call adds one more handler to the same button.
		this.button.ButtonTapped += callback;
	}

	/// <summary>
	/// 送信ボタンを見せる カードを送信に使えない状態を見せる時，trueを渡してください
	/// </summary>
	/// <param name="callback">Callback.</param>
	public void ShowTradeButton(bool canTrade, Action callback)
	{
		this.setButton(MessageID.ButtonLabelTrade, callback);
		// A false canTrade keeps the button visible but disabled.
		this.button.IsEnabled = canTrade;
	}

	/// <summary>
	/// メッセージバーを出す
	/// </summary>
	/// <param name="message">Message.</param>
	public void ShowMessageBar(string message)
	{
		this.messageBarContainer.SetActive(true);
		// The container is activated at once, but the text is applied on OnShow, so this must be
		// called before the popup is shown.
		this.BasePopUp.OnShow += () =>
		{
			this.messageBar.UpdateText(message);
		};
	}

	/// <summary>
	/// メッセージバーを出す
	/// </summary>
	/// <param name="messageId">Message identifier.</param>
	public void ShowMessageBar(MessageID messageId)
	{
		this.ShowMessageBar(MessageManager.GetMessage(messageId));
	}

	/// <summary>
	/// 進化ボタンを作る
	/// </summary>
	public void SetEvolutionButton()
	{
		// Cards with no EvolutionMaster row return here and leave the evolution button as it was.
		var evo = MasterBase<EvolutionMaster>.Find(m => m.BaseCardId == this.master.CardId);
		if (evo == null) return;

		this.evolutionButton.gameObject.SetActive(true);
		this.evolvedMaster = CardMaster.GetByPK(evo.EvolutionCardId);
		this.evolutionButton.onClick.AddListener(evolve);
	}

	private void evolve()
	{
		InputBlocker.Instance.Block();
		ResourceManager.Instance.LoadTexture(this.evolvedMaster.GetCardFileName(), (Texture2D t) =>
		{
			this.cardSection.Flip(t, () =>
			{
				// The masters are swapped, so evolvedMaster then holds the card shown before and
				// the next tap flips back to it.
				var beforeMaster = master;
				// Release is the callback, so input stays blocked until the whole queue, image
				// load included, has run; isLevelMax is passed so a bare master shows at max
				// level.
				this.SetMaster(this.evolvedMaster, InputBlocker.Instance.Release, false, false, true);
				this.evolvedMaster = beforeMaster;
				this.DisableFetchLargeImage();
			});
		});
	}
	#endregion
}
