/*
 * Lesson selection screen. SetData loads the saved selection status, wires the close, start, help
 * and difficulty buttons, builds carousel nodes from the training list with unlocked lessons
 * first, and restores the last picked node. Picking a node records its index and training and
 * enables start only for unlocked ones. Tapping the picked node or start leads to showTicketPopup,
 * which either asks for tickets or confirms. loadLessonScene then sends the start request and
 * loads the lesson scene. selectStatus is saved on success and on destroy.
 */
using System;
using System.Linq;
using Donuts;
using Donuts.Common;
using Donuts.Network;
using Belrerel;
using NetworkModel;
using UnityEngine;
using UnityEngine.UI;

public class PrivateLessonSelect : MonoBehaviour
{
	[SerializeField] private RectTransform rectTransform;
	[SerializeField] private Carousel carousel;
	[SerializeField] private PrivateLessonSelectNode nodeBase;
	[SerializeField] private Button close;
	[SerializeField] private PrivateLessonStartButton start;
	[SerializeField] private Button[] difficultyButtons;
	[SerializeField] private Button helpButton;
	[SerializeField] private Image[] triangles;
	[SerializeField] private LessonTicketPanel ticketPanel;
    [SerializeField] private PrivateLessonSelectCharacterData characterData;

	public LessonTicketPanel TicketPanel { get { return this.ticketPanel; } }

	private PrivateLessonDifficulty currentDifficulty;
	private NetworkModel.Training selectedData;

	private PrivateLessonSelectStatus selectStatus;
	private Action showLessonTicketPopup;

	public void SetData(Training[] datas, IngCharacter character, TaskQueue task, Action showLessonTicketPopup)
	{
		this.selectStatus = PrivateLessonSelectStatus.Load();

		this.close.AddCancelSE().onClick.AddListener(base.GetComponentInParent<PrivateLessonSelectPopup>().Hide);
		this.start.Initialize(() => this.showTicketPopup(this.selectedData, character), character.selfishMode);
		helpButton.AddTapSE().onClick.AddListener(() => SingletonMonoBehaviour<WebViewManager>.Instance.OpenHelp(HelpID.Ing, HelpSubID.DailyScout));
		this.setDifficultyButtons();
		this.rectTransform.SetSizeDeltaX(ScreenManager.CurrentResolution.x);

        this.characterData.SetData(character);

		this.showLessonTicketPopup = showLessonTicketPopup;
		this.ticketPanel.Initialize(this.showLessonTicketPopup);
		
		// OrderBy on a bool puts false (unlocked) first and keeps the original order within each
		// group.
		var listData = datas.OrderBy(d => d.isLock).Select(d =>
				{
					var node = Instantiate(this.nodeBase);
					node.OnPickup += selectedData =>
					{
						// The index is found by trainingId among the carousel nodes and saved so
						// the next opening starts there.
						this.selectStatus.PickupIndex = this.carousel.Nodes.FirstIndexOf(n => (n as PrivateLessonSelectNode).IsSameNode(selectedData));
						this.selectedData = selectedData;
						this.start.IsInteractable = !selectedData.isLock;
					};
					node.OnTap += selectedData =>
					{
						// Taps on a node that is not picked do nothing.
						if (!node.IsPickuped)
						{
							return;
						}
						if (selectedData.isLock)
						{
							SimplePopup.OkMessageWindow(MessageID.PrivateLessonUnreleaseMessage);
							return;
						}
						this.showTicketPopup(selectedData, character);
					};
					node.SetData(d, task);
					node.gameObject.SetActive(true);
					return node;
				}).ToArray();

		carousel.Initialize(listData, this.selectStatus.PickupIndex);
	}
	
	private void setDifficultyButtons()
	{
		for (int i = 0; i < difficultyButtons.Length; i++)
		{
			// Difficulty is 1-based: button i maps to difficulty i+1, copied per loop so each
			// listener keeps its own value.
			var difficult = i + 1;
			difficultyButtons[i].AddTapSE().onClick.AddListener(() =>
			{
				difficultyButtons.ForEach(b => b.interactable = true);
				triangles.ForEach(t => t.gameObject.SetActive(false));
				difficultyButtons[difficult - 1].interactable = false;
				triangles[difficult - 1].gameObject.SetActive(true);
				this.selectStatus.Difficulty = difficult;
				this.currentDifficulty = (PrivateLessonDifficulty)difficult;
			});
		}
		// Restores the saved difficulty, which must lie between 1 and the button count to index
		// the arrays.
		this.currentDifficulty = (PrivateLessonDifficulty)this.selectStatus.Difficulty;
		difficultyButtons[(int)this.currentDifficulty - 1].interactable = false;
		this.triangles[(int)this.currentDifficulty - 1].gameObject.SetActive(true);
	}

	private void showTicketPopup(NetworkModel.Training data, IngCharacter character)
	{
		// Selfish mode lets the lesson start without a ticket.
		var hasTicket = Player.Instance.LessonTicketNum > 0 || character.selfishMode;
		if (!hasTicket)
		{
			this.showLessonTicketPopup();
			return;
		}
		BasePopUp<SimplePopup>.CreateInstance(popup =>
		{
			if (character.selfishMode)
			{
				popup.AddTopInformation(MessageID.PrivateLessonConfirmFree, character.Master.CharacterName);
			}
			else
			{
				popup.AddTopInformation(MessageID.PrivateLessonConfirmConsume);
			}
			popup.AddButton(MessageID.ButtonLabelYes, () => this.loadLessonScene(data, character.characterId),
							MessageID.ButtonLabelNo, null, false);
		});
	}

	private void loadLessonScene(NetworkModel.Training data, long characterId)
	{
		var request = ApiClient.Instance.MakeRequest<ResIngTrainingStart>(
			new StringParam<long>("characterId", characterId),
			new StringParam<long>("trainingId", data.trainingId),
			new StringParam<long>("difficulty", (long)this.currentDifficulty));

		request.OnSuccess += res =>
		{
			this.selectStatus.Save();
			var param = new PrivateLessonGameSceneParam(IngPrivateLessonMaster.GetByPK(data.trainingId), characterId, res.trainingPlayId, currentDifficulty);
			// Scene id comes from the training id, e.g. trainingId 1 gives 65 and 2 gives 66.
			var sceneId = 65 + data.trainingId - 1;
			SingletonMonoBehaviour<SceneManager>.Instance.LoadScene((Scene)sceneId, param);
		};

		StartCoroutine(request.Connect());
	}

	/// <summary>
	/// Saving here keeps the pick and difficulty even when no lesson is started.
	/// </summary>
	private void OnDestroy()
	{
		this.selectStatus.Save();
	}
}
