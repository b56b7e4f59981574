/*
 * Shows a card list either for affiliated idols, when there is no load parameter, or for one
 * dormitory, and moves selected cards between them. Start chooses the mode; both modes register a
 * button group and then call initializeCommon, which queues creation of the status bar and the
 * card list on initTask and starts it. Dormitory mode first fetches the dormitory's cards.
 * Selecting cards enables the move buttons, MoveCards checks capacity and asks for confirmation,
 * and moveConnection calls the server and updates Player, the status bar, the list and the
 * dormitory panel. The static SaveKeyAppendString is set per mode and cleared in OnDestroy.
 */
using UnityEngine;
using Donuts;
using Donuts.Extension;
using Donuts.Network;
using System.Linq;

#pragma warning disable 0649

/// <summary>アイドル一覧画面</summary>
public class IdolListSceneManager : SceneBase
{
	[SerializeField]
	private ButtonGroupManager buttonGroupManager;
	
	[SerializeField]
	private DormitoryInfoPanel dormitoryInfo;

	/// <summary>アイドル一覧</summary>
	private CardListPage cardList;

	/// <summary>所属アイドルボタン</summary>
	private CommandButton affiliatedIdolsButton;

	/// <summary>全員チェックボタン</summary>
	private CommandButton checkAllButton;

	/// <summary>所属数</summary>
	private StatusBar statusBar;

	/// <summary>移動ボタン</summary>
	private System.Collections.Generic.List<CommandButton> moveButtons
		= new System.Collections.Generic.List<CommandButton>();

	/// <summary>プレイヤーステータス</summary>
	private NetworkModel.UserStatus userStatus;

	/// <summary>表示する寮</summary>
	private long dormitoryId;

	/// <summary>タイトルのID</summary>
	protected override Title title
	{
		get
		{
			// A dormitoryId of 0 means affiliated mode, which is also the case when no parameter
			// was passed.
			return (dormitoryId != 0L ? Title.Dormitory : Title.AffiliatedIdols);
		}
	}

	/// <summary>UnityEngine.Startイベント関数</summary>
	private void Start()
	{
		IdolListLoadParameter p = Donuts.Common.SingletonMonoBehaviour<SceneManager>.Instance.LoadParameter
							as IdolListLoadParameter;

		if (p == null) {
			initializeForAffiliated();
		} else {
			dormitoryId = p.UserDormitoryId;
			initializeForDormitory();
		}
	}

	/// <summary>通常時のセットアップ</summary>
	private void initializeForAffiliated()
	{
		// Affiliated mode uses null here, while dormitory mode uses the dormitory id string, so
		// each dormitory gets its own value.
		SortFilterCategoryExtension.SaveKeyAppendString = null;
		buttonGroupManager.AddButtonGroup(initTask, new System.Action<CommandButton>[]
		{
			button => {
				button.ChangeType(Title.Dormitory, MessageID.ButtonLabelDormitory);
				button.ButtonTapped += () => {
					BasePopUp<DormitoryListPopup>.CreateInstance();
				};
			},
			setCheckAllButton,
			button => setMoveToDormitoryButton(button, MessageID.ButtonLabelDormitoryIn)
		});
		initializeCommon(Player.Instance.UserCardList);
		// Affiliated mode has no dormitory panel, so the panel object is destroyed.
		UnityEngine.Object.Destroy(dormitoryInfo.gameObject);
	}

	/// <summary>寮指定時のセットアップ</summary>
	private void initializeForDormitory()
	{
		SortFilterCategoryExtension.SaveKeyAppendString = dormitoryId.ToString();
		var request = makeSceneRequest<NetworkModel.ResDormitoryMain>(
			new StringParam<long>("userDormitoryId", dormitoryId)
		);

		// The buttons and list are built only after the dormitory response arrives, because the
		// list needs res.dormitoryCardList.
		request.OnSuccess += res => {
			buttonGroupManager.AddButtonGroup(initTask, new System.Action<CommandButton>[]
			{
				button => {
					affiliatedIdolsButton = button;
					button.ChangeType(
						Title.AffiliatedIdols, MessageID.ButtonLabelAffiliatedIdols);
					button.LoadOnTap(Scene.IdolList, null, true);
					button.SetFullIcon(userStatus.cardNum == userStatus.maxCardNum);
				},
				setCheckAllButton,
				button => setMoveToDormitoryButton(button, MessageID.ButtonLabelDormitoryMove),
				button =>
				{
					// This "move out" button is added to moveButtons, so selection changes enable
					// and disable it with the others.
					moveButtons.Add(button);
					button.ChangeType(
						Title.AffiliatedIdols, MessageID.ButtonLabelDormitoryOut);
					string message = MessageManager.GetMessage(MessageID.ButtonLabelAffiliatedIdols);
					button.ButtonTapped += () => {
						// Target id 0 moves the cards back to the affiliated list, checked against
						// the player's member count and its maximum.
						MoveCards(0L, message, userStatus.cardNum, userStatus.maxCardNum);
					};
					button.Disable();
				}
			});
			buttonGroupManager.MoveRight();

			initializeCommon(res.dormitoryCardList);
			dormitoryInfo.Initialize(dormitoryId, res);
		};

		StartCoroutine(request.Connect());
	}

	/// <summary>全員チェックボタンのセットアップ</summary>
	/// <param name="button">操作ボタン</param>
	private void setCheckAllButton(CommandButton button)
	{
		checkAllButton = button;
		button.SetCheckAll(true);
		button.ButtonTapped += () => {
			// The button toggles: it clears any selection, and otherwise checks up to 30 cards,
			// the same cap used everywhere in this class.
			if (cardList.ListManager.IsSelected()) {
				cardList.ListManager.RemoveCheckAll();
			} else {
				cardList.ListManager.CheckAll(30);
			}
			updateStatusBar();
		};
	}

	/// <summary>移動ボタンのセットアップ</summary>
	/// <param name="button">操作ボタン</param>
	/// <param name="text">テキスト</param>
	private void setMoveToDormitoryButton(CommandButton button, MessageID text)
	{
		moveButtons.Add(button);
		button.ChangeType(Title.Dormitory, text);
		button.ButtonTapped += () => {
			// The dormitory list opens in move mode and is told which dormitory the cards come
			// from.
			BasePopUp<DormitoryListPopup>.CreateInstance(popup => {
				DormitoryListManager manager = popup.GetComponentInChildren<DormitoryListManager>();
				manager.IsMoveMode = true;
				manager.CurrentDormitoryId = dormitoryId;
			});
		};
		// The button starts disabled; OnSelectChange enables it once any card is selected.
		button.Disable();
	}

	/// <summary>共通部分のセットアップ</summary>
	/// <param name="cards">カードリスト</param>
	private void initializeCommon(NetworkModel.UserCard[] cards)
	{
		userStatus = Player.Instance.UserStatus;

		StatusBar.CreateInstance(initTask, s => {
			statusBar = s;
			statusBar.transform.SetParent(transform, false);
			statusBar.AddItem(StatusItem.Type.Members, userStatus.cardNum,
							 userStatus.maxCardNum);
			// The selected count starts at 0 of 30.
			statusBar.AddItem(StatusItem.Type.SelectedIdol, 0L, 30L);
		});

		CardListPage.CreateInstance(initTask, cards, c => {
			cardList = c;
			cardList.transform.SetParent(transform, false);
			// Further selection is blocked once 30 cards are selected.
			cardList.ListManager.IsLimitSelect = () => (cardList.ListManager.GetSelectedData().Count() >= 30);
			cardList.ListManager.OnPickuped += _ => updateStatusBar();
			cardList.ListManager.OnSelectChange += isSelected => {
				moveButtons.ForEach(b => b.IsEnabled = isSelected);
				// With no selection the button offers "check all"; with a selection it acts as
				// "clear".
				checkAllButton.SetCheckAll(!isSelected);
			};
			cardList.ListManager.OnReloaded += toggleCheckAllButton;
		});

		// Queued after the list is created, so cardList and checkAllButton exist when the button
		// state is set; Next advances the queue.
		initTask.Enqueue(() => {
			toggleCheckAllButton();
			initTask.Next();
		});

		startTask();
	}

	/// <summary>全員チェックボタンの状態を切り替える</summary>
	private void toggleCheckAllButton()
	{
		checkAllButton.IsEnabled = (cardList.ListManager.SelectableDataCount > 0);
	}

	/// <summary>ステータスバーを更新する</summary>
	private void updateStatusBar()
	{
		statusBar.ChangeValue(StatusItem.Type.SelectedIdol,
							 cardList.ListManager.GetSelectedData().Count());
	}

	/// <summary>寮へ移動</summary>
	/// <param name="targetId">移動先寮ID</param>
	/// <param name="targetName">移動先所属名</param>
	/// <param name="cardNum">所属カード数</param>
	/// <param name="maxNum">所属カード枚数上限</param>
	public void MoveCards(long targetId, string targetName, long cardNum, long maxNum)
	{
		var cardIds = cardList.ListManager.GetSelectedData()
								 .Select(c => c.Card.userCardId)
								 .ToArray();

		// For example, with 95 members, 4 selected and a maximum of 100, the total of 99 fits and
		// the confirmation opens; with 7 selected it reaches 102 and the overflow error shows.
		if (cardNum + cardIds.Length <= maxNum) {
			BasePopUp<SimplePopup>.CreateInstance(popup => {
				popup.AddTitle();
				// The source name is the affiliated label in affiliated mode, and otherwise the
				// current dormitory's name.
				string name = dormitoryId == 0L ? MessageManager.GetMessage(MessageID.ButtonLabelAffiliatedIdols) : dormitoryInfo.Name;
				popup.AddTopInformation(MessageID.DormitoryMoveConfirm, name, targetName);
				// The extra warning appears only when the cards move into a dormitory, meaning
				// targetId is above 0.
				if (targetId > 0L) {
					popup.AddBottomInformation(MessageID.DormitoryInWarning);
				}
				popup.AddButton(MessageID.ButtonLabelYes, () => moveConnection(cardIds, targetId), MessageID.ButtonLabelNo);
			});
		} else {
			BasePopUp<SimplePopup>.CreateInstance(popup => {
				MessageID message = (targetId == 0L) ? MessageID.DormitoryOutOverError : MessageID.DormitoryInOverError;
				popup.AddTopInformation(MessageManager.GetMessage(message, targetName).ToRed(RedType.ExceptLast), 24, HelpHintID.None, true);
				popup.AddBelongingIdolOverArea(targetName, cardIds.Length, cardNum, maxNum);
				popup.AddButton(MessageID.ButtonLabelOK);
			});
		}
	}

	/// <summary>カード寮移動API接続</summary>
	/// <param name="cardIds">カードID配列</param>
	/// <param name="targetDormitoryId">移動先寮ID</param>
	private void moveConnection(long[] cardIds, long targetDormitoryId)
	{
		var request = ApiClient.Instance.MakeRequest<NetworkModel.ResDormitoryMove>(
			new StringParam<long>("from", dormitoryId),
			new StringParam<long>("to", targetDormitoryId),
			new ListParam<long>("userCardId", cardIds)
		);

		request.OnSuccess += res => {
			// The moved cards are removed first, then any cards the server returns are added back.
			Player.Instance.RemoveCards(cardIds);

			if (res.userCardList != null) {
				Player.Instance.AddCards(res.userCardList, false);
			}

			if (res.userCardPotential != null) {
				Player.Instance.AddCardPotentials(res.userCardPotential);
			}

			// Server status is copied into the object held in userStatus, which came from
			// Player.Instance.UserStatus, so the count and the full icon read fresh values.
			Copier.CopyProperty(res.userStatus, userStatus);
			statusBar.ChangeValue(StatusItem.Type.Members, userStatus.cardNum);

			cardList.ListManager.RemoveSelectedDatas();

			if (dormitoryId != 0L) {
				dormitoryInfo.RemoveCards(cardIds);
			}

			if (affiliatedIdolsButton != null) {
				affiliatedIdolsButton.SetFullIcon(userStatus.cardNum == userStatus.maxCardNum);
			}

			// After the move nothing is selected, so every move button is disabled.
			moveButtons.ForEach(b => b.Disable());

			// An empty list also clears the info display.
			if (cardList.ListManager.DataCount == 0) {
				cardList.ClearInfo();
			}

			//ダイアログを閉じる
			DormitoryListPopup popup = FindObjectOfType<DormitoryListPopup>();
			// The dormitory list popup may already be closed, so it is only hidden if found.
			if (popup != null) {
				popup.Hide();
			}
		};

		StartCoroutine(request.Connect());
	}

	/// <summary>破棄時の処理</summary>
	private void OnDestroy()
	{
		// The value is cleared only if it still matches this scene's id; in affiliated mode "0"
		// never equals null, so nothing changes.
		if (SortFilterCategoryExtension.SaveKeyAppendString == dormitoryId.ToString()) {
			SortFilterCategoryExtension.SaveKeyAppendString = null;
		}
	}
}
