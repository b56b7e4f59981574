/*
 * Slide-in panel for the character picked on the character select screen. Initialize wires the
 * buttons and slots once and records the name frame's default size. ToggleShow then either hides
 * the panel, when the same character is picked again, or fills it for the new one. The data field
 * holds the shown character; the buttons and UpdateOrnamentData act on it, and Hide clears it. The
 * slide-in tween is queued behind the standing image load, so it plays only when the panel was
 * hidden.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Donuts;
using NetworkModel;

public class IngCharacterSelectDetailPanel : MonoBehaviour
{
	/// <summary>
	/// Subtracted from the default name frame height for characters that cannot take lessons.
	/// </summary>
	const int NameFrameHeightOffset = 5;

	[SerializeField] private uTools.uTweenPosition tween = null;

	[SerializeField] private Image baseFrame = null;
	[SerializeField] private Image nameFrame = null;
	[SerializeField] private IngCommonData commonData = null;
	[SerializeField] private GameObject statusParent = null;
	[SerializeField] private RawImage characterImage = null;
	[SerializeField] private Text characterName = null;
	[SerializeField] private OrnamentSlotManager slotManager = null;

	[SerializeField] private Button characterDetailButton = null;
	[SerializeField] private Button privateLessonButton = null;
	[SerializeField] private Image[] selfishBlinkers = null;
	[SerializeField] private IngCharacterSelectListManager characterListManager = null;

	[SerializeField] private Color[] nameOutlineColors = null;
	[SerializeField] private Color[] nameFrameClors = null;
	[SerializeField] private Outline[] nameOutlines = null;

	[SerializeField] private Sprite[] baseFrameSprites = null;

	[SerializeField] private IngSceneBase ingScene = null;

	NetworkModel.IngCharacter data = null;
	bool isShow = false;
	List<OrnamentSlotNode> ornamentNodeList = new List<OrnamentSlotNode>();
	Vector2 defaultNameFrameSize;

	public void Initialize()
	{
		isShow = false;
		// Captured before any show, so each show sets an absolute height instead of adjusting the
		// current one.
		defaultNameFrameSize = nameFrame.rectTransform.sizeDelta;

		characterDetailButton.AddTapSE();
		characterDetailButton.onClick.AddListener(() => {
			var param = new CharacterDetailLoadParameter(data.characterId);
			SceneManager.Instance.LoadScene(Scene.CharacterDetail, param);
		});

		privateLessonButton.AddTapSE();
		privateLessonButton.onClick.AddListener(() => ingScene.ShowLessonSelectPopup(data));

		slotManager.CreateSlots();
		// A slot reload makes the list manager update all of its slots.
		slotManager.OnReload += () => characterListManager.UpdateAllSlot();
	}

	public void ToggleShow(NetworkModel.IngCharacter data)
	{
		// Tapping the character already shown hides the panel; any other character, or a tap while
		// nothing is shown, fills it.
		if (this.data != null && this.data.characterId == data.characterId)
		{
			Hide();
		}
		else
		{
			show(data);
		}
	}

	void show(NetworkModel.IngCharacter data)
	{
		this.data = data;

		privateLessonButton.gameObject.SetActive(data.canLesson);
		statusParent.SetActive(data.canLesson);

		selfishBlinkers.ForEach(i => i.gameObject.SetActive(data.selfishMode));

		// SegmentId indexes the sprite and color arrays directly.
		baseFrame.sprite = baseFrameSprites[data.Master.SegmentId];
		nameFrame.color = nameFrameClors[data.Master.SegmentId];
		nameOutlines.ForEach(t => t.effectColor = nameOutlineColors[data.Master.SegmentId]);

		var task = new TaskQueue();

		// 立ち絵
		task.EnqueueLoadTexture(data.Master.GetNormalStandingIllustFileName(), t => {
			characterImage.texture = t;
		});

		characterName.text = data.Master.CharacterName;
		if (data.canLesson)
		{
			commonData.SetData(data.ingLevel, data.ingPoint, data.tension);
			// Lesson characters get the full stored height; other characters get the stored height
			// minus 5.
			nameFrame.rectTransform.SetSizeDeltaY(defaultNameFrameSize.y);
		}
		else
		{
			nameFrame.rectTransform.SetSizeDeltaY(defaultNameFrameSize.y - NameFrameHeightOffset);
		}

		UpdateOrnamentData();

		// 全て準備出来たらヘッダーを表示
		if (!isShow)
		{
			// Enqueued after the image load, so the panel slides in once its picture is ready;
			// when the panel is already shown, the queue only swaps the image.
			isShow = true;
			task.Enqueue(() => {
				tween.Replay(uTools.PlayDirection.Forward);
				// Next lets the queue move on past this step.
				task.Next();
			});
		}

		task.Start();
	}

	public void Hide()
	{
		if (!isShow)
		{
			return;
		}

		isShow = false;
		tween.Replay(uTools.PlayDirection.Reverse);
		// Clearing data makes UpdateOrnamentData return early and lets the next ToggleShow of the
		// same character show the panel again.
		data = null;
	}

	public void UpdateOrnamentData()
	{
		if (data == null)
		{
			return;
		}

		// wearingOrnamentList を貰っても null で紐付きが無い点 {slotPosition}x{characterId} にならなかったので...
		var userOrnaments = Player.Instance.UserOrnamentList.
							Where(o => o.characterId == data.characterId).
							ToArray();
		// The slots get this character's ornaments from the player's list, together with its slot
		// count.
		slotManager.SetData(userOrnaments, data.characterId, data.slot);
	}
}
