/*
 * Drives the present box screen, which holds two lists, normal and interim, each with its own list
 * manager picked by PresentBoxSceneType. Start restores the saved PresentBoxStatus from the
 * session and fetches both lists. It builds them, wires the buttons and only then switches to the
 * saved scene type. Tapping receive sends the selected ids, merges the returned status, cards,
 * potentials, items and ornaments into Player, shows a totals popup and refreshes the lists.
 * Status is read by these handlers and by PresentSceneSwitcher, and OnDestroy writes it back to
 * the session. PresentMenu and PresentMenuNode carry a category into the tab list.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;
using Donuts;
using NetworkModel;
using Donuts.Network;

public class PresentManager : TabListSceneBase
{

	/// <summary>
	/// Count texts use TextFullColor once their limit is reached and TextNormalColor below it.
	/// </summary>
	readonly Color32 TextNormalColor = new Color32(0, 0, 0, 255);
	readonly Color32 TextFullColor = new Color32(254, 64, 251, 255);
	/// <summary>
	/// Cap shown for the normal box, read once from the server constant; the interim box is shown
	/// without a cap.
	/// </summary>
	readonly int MaxPresent = ServerConstKey.MaxPresentNum.GetValue();

	[SerializeField]
	Text title;

	[SerializeField]
	PresentListManagerBase[] listManagers;

	[SerializeField]
	Image header;

	/// <summary>
	/// headerSprite and footerSprite are indexed by scene type in the same way as listManagers.
	/// </summary>
	[SerializeField]
	Sprite[] headerSprite;

	[SerializeField]
	Image footer;

	[SerializeField]
	Sprite[] footerSprite;

	[SerializeField]
	Text attention;

	[SerializeField]
	Button order;

	[SerializeField]
	Text idolNum;

	[SerializeField]
	Button receive;

	[SerializeField]
	Button checkAll;

	public Button CheckAll
	{
		get
		{
			return checkAll;
		}
	}

	[SerializeField]
	Button unCheckAll;

	[SerializeField]
	Text presentNumText;

	const int AttentionStandardResolutionWidth = 580;

	[SerializeField]
	PresentSceneSwitcher sceneSwitcher;

	[SerializeField]
	PresentInfo infoPanel;

	public PresentInfo PresentInfoPanel
	{
		get
		{
			return infoPanel;
		}
	}

	/// <summary>
	/// Holds the current scene type, the category and the per-list statuses; it is changed here and
	/// read by PresentSceneSwitcher.
	/// </summary>
	public PresentBoxStatus Status
	{
		get;
		private set;
	}

	//===================================================================

	void Start()
	{
		var preferredLayout = attention.GetComponent<LayoutElement>();
		// Adjusts the attention text's preferred width for the screen aspect ratio, with
		// AttentionStandardResolutionWidth as the reference width.
		preferredLayout.preferredWidth = ScreenManager.GetFloatFilteredByAspectRatio(AttentionStandardResolutionWidth, preferredLayout.preferredWidth);

		// A fresh PresentBoxStatus is used when none is stored yet; OnDestroy stores it back.
		Status = Player.Instance.GetSession(SessionKey.PresentBoxStatus, new PresentBoxStatus());

		var request = makeSceneRequest<ResPresentBox>();
		request.OnSuccess += res =>
		{
			Copier.CopyProperty(res.userStatus, Player.Instance.UserStatus);

			// The two list builds and the scene switch are queued in this order ahead of
			// startTask, while setCommonData runs immediately.
			createList(res.userPresentList, PresentBoxSceneType.Normal);
			createList(res.interimPresentList, PresentBoxSceneType.Interim);
			setCommonData();

			initTask.Enqueue(() =>
			{
				// Queued after both builds, so the saved scene type reloads a list that already
				// holds data.
				ChangeSceneType(Status.SceneType);
				initTask.Next();
			});

			startTask();
		};

		StartCoroutine(request.Connect());
	}

	// リストデータを作成
	void createList(UserPresent[] userPresents, PresentBoxSceneType sceneType)
	{
		// The step calls initTask.Next() only from MakeList's completion callback, so the next
		// queued step waits until this list is built.
		initTask.Enqueue(() =>
		{
			var datas = new List<PresentListData>();
			// A null array from the server yields an empty list.
			if (userPresents != null)
			{
				datas = userPresents.Select(p => new PresentListData(p, listManagers[(int)sceneType])).ToList();
			}
			var listManager = listManagers[(int)sceneType];
			listManager.SetPresentData(datas);

			listManager.MakeList(datas, Status.ListStatuses[(int)sceneType], () =>
			{

				// リスト更新完了後の処理
				listManager.OnSelectChange += isSelected =>
				{
					receive.interactable = isSelected;
				};

				listManager.OnAllSelectChange += isAllSelected =>
				{
					// Select-all stays visible while the list is empty or not every item is
					// selected, and hides once all are selected.
					var isShow = (listManager.GetAllChildData().Count == 0 || !isAllSelected);
					checkAll.gameObject.SetActive(isShow);
				};

				initTask.Next();
			});
		});
	}

	// シーン間で共通のデータを設定
	void setCommonData()
	{
		PresentInfoPanel.Initialize();

		sceneSwitcher.SetAction();

		// 「すべて選択」
		checkAll.AddTapSE();
		checkAll.interactable = false;
		CheckAll.onClick.AddListener(() =>
		{
			// Worked out at each tap from the box on screen.
			int maxNum = Status.SceneType == PresentBoxSceneType.Normal ? MaxPresent : int.MaxValue;
			// Hides itself, then selects up to maxNum items that are unselected and selectable; an
			// item whose HasPlayerMaxNum is true is left unselected.
			checkAll.gameObject.SetActive(false);

			// 上限数まで選択（取得可能なもの）.
			listManagers[(int)Status.SceneType].CheckAll(
				maxNum,
				d => !d.IsSelected && d.IsSelectable,
				d => d.SetIsSelected(!d.HasPlayerMaxNum())
			);
		});

		// 「すべて解除」
		unCheckAll.AddTapSE();
		unCheckAll.onClick.AddListener(() =>
		{
			// Clearing every selection brings the select-all button back.
			checkAll.gameObject.SetActive(true);

			listManagers[(int)Status.SceneType]
				.RemoveCheckAll();
		});

		// 「受け取る」ボタン
		receive.AddTapSE();
		receive.interactable = false;
		receive.onClick.AddListener(() =>
		{
			PresentInfoPanel.Hide();

			// Receive acts on whatever is selected in the list currently on screen.
			var selectedData = listManagers[(int)Status.SceneType].GetSelectedChildData();
			connectPresentResult(selectedData);
		});

		var category = (PresentBoxCategory[])System.Enum.GetValues(typeof(PresentBoxCategory));
		// One tab per PresentBoxCategory value, opening on the saved category.
		initialize(category.Select(d => new PresentMenu(d)).ToArray(), (int)Status.Category);
	}

	// シーン切り替え
	public void ChangeSceneType(PresentBoxSceneType sceneType)
	{
		// Selections are cleared on the outgoing list before Status.SceneType changes, so a switch
		// never carries a selection across lists.
		listManagers[(int)Status.SceneType].RemoveCheckFromAllDatas();
		Status.SceneType = sceneType;

		header.sprite = headerSprite[(int)Status.SceneType];
		footer.sprite = footerSprite[(int)Status.SceneType];
		footer.SetNativeSize();

		// Hides every list, then shows and reloads only the current one.
		listManagers.ForEach(m => m.gameObject.SetActive(false));
		listManagers[(int)Status.SceneType].gameObject.SetActive(true);
		listManagers[(int)Status.SceneType].Reload();

		// Select-all is disabled when the current list has no data.
		checkAll.interactable = listManagers[(int)Status.SceneType].DataCount != 0;

		// シーン遷移ボタンの描画更新
		sceneSwitcher.UpdateLayout(listManagers[1].PresentTotalNum);

		if (Status.SceneType == PresentBoxSceneType.Normal)
		{
			setNormalBoxData();
		}
		else
		{
			setInterimBoxData();
		}
	}

	// 通常プレゼントボックスデータの設定
	void setNormalBoxData()
	{
		// Example: 120 presents against a MaxPresent of 100 shows "120/100", and
		// updateStatus(true) colours it full.
		presentNumText.text = listManagers[(int)Status.SceneType].PresentTotalNum + "/" + MaxPresent;
		updateStatus(listManagers[(int)Status.SceneType].PresentTotalNum >= MaxPresent);

		title.text = MessageManager.GetMessage(MessageID.ButtonLabelPresentBox);
		attention.text = MessageManager.GetMessage(MessageID.PresentBoxAttention);
	}

	// 持ち越しプレゼントボックスデータの設定
	void setInterimBoxData()
	{
		// The interim box shows a bare count with no limit, so updateStatus keeps the normal
		// colour.
		presentNumText.text = listManagers[(int)Status.SceneType].PresentTotalNum.ToString();
		updateStatus();

		title.text = MessageManager.GetMessage(MessageID.InterimPresentBoxTitle);
		attention.text = MessageManager.GetMessage(MessageID.InterimPresentBoxAttention);
	}

	// 選択したプレゼントを受け取る
	void connectPresentResult(List<PresentListData> selectedData)
	{
		// Sends the selected ids along with the newest present id held by each list and the scene
		// type the receive was made from.
		var userPresentIdList = selectedData.Select(c => c.UserPresentId).ToArray();
		var request = ApiClient.Instance.MakeRequest<ResPresentResult>(
			new ListParam<long>("userPresentId", userPresentIdList),
			new StringParam<long>("latestUserPresentId", listManagers[0].LatestUserPresentId),
			new StringParam<long>("latestInterimUserPresentId", listManagers[1].LatestUserPresentId),
			new StringParam<long>("sceneType", (long)Status.SceneType));
		request.OnSuccess += res =>
		{
			// Selections are cleared before the lists are refreshed, so the updated list starts
			// unselected.
			listManagers[(int)Status.SceneType].RemoveCheckFromAllDatas();

			// プレイヤー情報を反映.
			if (res.userStatus != null)
			{
				// Each part of the response is applied only when present; a null part leaves that
				// player data unchanged.
				Copier.CopyProperty(res.userStatus, Player.Instance.UserStatus);
			}
			if (res.userCardList != null)
			{
				Player.Instance.AddCards(res.userCardList);
			}
			if (res.userCardPotential != null)
			{
				Player.Instance.AddCardPotentials(res.userCardPotential);
			}
			if (res.userItemList != null)
			{
				Player.Instance.AddItems(res.userItemList);
			}
			if (res.userOrnamentList != null)
			{
				Player.Instance.AddOrnament(res.userOrnamentList);
			}

			// Only the selected presents that the server lists as received go into the popup,
			// summed by type and id.
			var receivedData = getReceivedUniquePresents(selectedData, res.userPresentIdList);
			BasePopUp<PresentReceiveResultPopup>.CreateInstance(popup =>
						{
							var presentReceiveResult = popup.GetComponentInChildren<PresentReceiveResult>();
							presentReceiveResult.SetData(
													res.resultMessage,
													receivedData,
													popup.Show
												);
						}, PopUpAlphaType.Light);

			// The two branches differ in which list loses the received items and which only gains
			// new ones.
			if (Status.SceneType == PresentBoxSceneType.Normal)
			{
				updateNormalScene(res);
			}
			else
			{
				updateInterimScene(res);
			}
		};

		StartCoroutine(request.Connect());
	}

	// ステータステキスト表示更新
	void updateStatus(bool isFullPresent = false)
	{
		// プレゼント数
		presentNumText.color = isFullPresent ? TextFullColor : TextNormalColor;

		// 残りのアイドル数
		idolNum.text = Player.Instance.UserStatus.cardNum + "/" + Player.Instance.UserStatus.maxCardNum;
		// The idol count turns full colour once cardNum reaches maxCardNum, e.g. 200/200.
		idolNum.color = (Player.Instance.UserStatus.cardNum < Player.Instance.UserStatus.maxCardNum) ?
						TextNormalColor : TextFullColor;
	}

	#region TabListSceneBase 

	public override void Activate(TabListMenuNode node)
	{
		// Status.Category is updated from the tapped node before base.Activate runs.
		Status.Category = (node as PresentMenuNode).Category;
		base.Activate(node);

		// プレゼント詳細を閉じてリロード
		PresentInfoPanel.Hide();
		listManagers[(int)Status.SceneType].Reload();
		// Invokes the list's OnAllSelectChange handler directly so the select-all button matches
		// the reloaded list.
		listManagers[(int)Status.SceneType].OnAllSelectChange(listManagers[(int)Status.SceneType].IsAllSelected());
	}

	#endregion

	// 取得したアイテムを種類ごとに集計するリストを返す
	List<RewardItemListData> getReceivedUniquePresents(
		List<PresentListData> selectedDatas,
		long[] userPresentIdList)
	{
		// Sums Num per TypeIdPair over the selected presents the server confirmed. Example: two
		// selected presents of the same type and id with Num 100 and 50, plus one whose id is
		// missing from userPresentIdList, give a single entry of 150. Results are ordered by type,
		// then larger amounts first, then by id.
		var presentDict = new AutoInitializeDictionary<KeyValuePair<long, long>, long>();
		selectedDatas.Where(p => userPresentIdList.Contains(p.UserPresentId))
					 .ForEach(p => presentDict[p.TypeIdPair] += p.RewardData.Num);

		return presentDict.Select(
							pair => new RewardItemListData(pair.Key.Key, pair.Key.Value, pair.Value)
						  )
						  .OrderBy(d => d.RewardData.Type)
						  .ThenByDescending(d => d.RewardData.Num)
						  .ThenBy(d => d.RewardData.Id)
						  .ToList();
	}

	// 通常プレゼント画面に反映
	void updateNormalScene(ResPresentResult res)
	{
		// プレゼントリストから現プレゼントの削除処理
		listManagers[0].UpdatePresentData(res.userPresentIdList, res.additionalPresentList);

		// Presents moved out of the interim box are removed from it by interimUserPresentId; with
		// no moves the array stays null and only additions apply.
		long[] indexArray = null;
		if (res.movedPresentList != null)
			indexArray = res.movedPresentList.Select(d => d.interimUserPresentId).ToArray();
		(listManagers[1] as InterimPresentListManager).UpdatePresentData(indexArray, res.additionalInterimPresentList);

		updateList();

		presentNumText.text = listManagers[(int)Status.SceneType].PresentTotalNum + "/" + MaxPresent;
		updateStatus(listManagers[(int)Status.SceneType].PresentTotalNum >= MaxPresent);

		sceneSwitcher.UpdateLayout(listManagers[1].PresentTotalNum);
	}

	// 持ち越しプレゼント画面に反映
	void updateInterimScene(ResPresentResult res)
	{
		// プレゼントリストから現プレゼントの削除処理
		listManagers[0].UpdatePresentData(null, res.additionalPresentList); // ここに挿入はできないのでnull
		// Received interim presents leave the interim list, while the normal list above only gains
		// additions.
		listManagers[1].UpdatePresentData(res.userPresentIdList, res.additionalInterimPresentList);

		updateList();

		presentNumText.text = listManagers[(int)Status.SceneType].PresentTotalNum.ToString();
		updateStatus();

		// No count is passed, so interimNum is 0; on the interim scene the interim button and its
		// badge are off either way.
		sceneSwitcher.UpdateLayout();
	}

	void updateList()
	{
		// After the reload, select-all is shown again and enabled if any data is left, and receive
		// stays enabled only if a selection remains.
		listManagers[(int)Status.SceneType].Reload(() =>
			{
				CheckAll.gameObject.SetActive(true);
				CheckAll.interactable = listManagers[(int)Status.SceneType].GetAllChildData().Any();
				receive.interactable = listManagers[(int)Status.SceneType].GetSelectedChildData().Any();
			});
	}

	// ================================
	// ///// 破棄時処理
	// ================================

	void OnDestroy()
	{
		// Persists Status so that Start restores the same scene type and category on the next
		// visit.
		Player.Instance.SetSession(SessionKey.PresentBoxStatus, Status);
	}
}

/// <summary>
/// Tab data carrying one PresentBoxCategory; setCommonData creates one per enum value.
/// </summary>
public class PresentMenu : TabListMenuData
{
	public PresentBoxCategory Category
	{
		get;
		private set;
	}

	public override string MenuPath
	{
		get
		{
			return string.Empty;
		}
	}

	public PresentMenu(PresentBoxCategory category)
	{
		Category = category;
	}
}

public class PresentMenuNode : SimpleMenuNode
{
	public PresentBoxCategory Category
	{
		get;
		private set;
	}

	protected override void setCategory(TabListMenuData data)
	{
		Category = (data as PresentMenu).Category;
		// The tab's number is the category's integer value.
		categoryNumber = (int)Category;
	}
}
