/*
 * Builds the character detail screen. Start reads the character id from the scene load parameter
 * and requests that character's data. The success callback fills the name, images, segment colors,
 * buttons and ornament slots, then lets startTask run the closing effects. The response is kept in
 * res, which updateDisplay and the episode button read later, so neither may run before the
 * request succeeds. Each ornament change, whether from the slot manager's reload, the attach-all
 * menu or the detach-all request, ends by refreshing the stat texts through updateDisplay.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Donuts;
using Donuts.Network;
using NetworkModel;

public class CharacterDetailManager : IngSceneBase
{
	/// <summary>
	/// Font sizes passed to GetDisplayString: the smaller one for the level and ornament rows, the
	/// larger one for the total rows.
	/// </summary>
	const int PercentageFontSize = 12;
	const int PercentageFontSizeForTotal = 18;

	/// <summary>
	/// Added to the name frame height only when the character can take lessons.
	/// </summary>
	const int NameFrameHeightOffset = 2;

	[SerializeField] private Text charName = null;
	[SerializeField] private RawImage charImage = null;
	[SerializeField] private RawImage backgroundName = null;
	[SerializeField] private RawImage backgroundCharacter = null;
	[SerializeField] private Image background = null;
	[SerializeField] private Color[] nameColors = null;
	[SerializeField] private Outline[] nameOutlines = null;
	[SerializeField] private Color[] backgroundColors = null;
	[SerializeField] private IngCommonData commonData = null;
	[SerializeField] private Image nameFrame = null;
	[SerializeField] private GameObject charIngStatusPrent = null;
	[SerializeField] private Color[] nameFrameColors = null;

	[SerializeField] private OrnamentSlotManager slotManager = null;

	[SerializeField] private Text ingAtk = null;
	[SerializeField] private Text ingHp = null;
	[SerializeField] private Text ornamentAtk = null;
	[SerializeField] private Text ornamentHp = null;
	[SerializeField] private Text totalAtk = null;
	[SerializeField] private Text totalHp = null;

	[SerializeField] private Button episodeButton = null;
	[SerializeField] private Button mailButton = null;
	[SerializeField] private Button lessonButton = null;
	[SerializeField] private Image[] lessonPulses = null;

	[SerializeField] private Button attachAllOrnamentButton = null;
	[SerializeField] private AttachAllOrnamentsMenu attachAllMenu = null;
	[SerializeField] private Button detachAllOrnamentButton = null;

	[SerializeField] private IngMailSelectMenu mailSelectMenu = null;
	[SerializeField] private GameObject mailNotify = null;

	/// <summary>
	/// Response of the detail request; it stays null until OnSuccess runs.
	/// </summary>
	NetworkModel.ResIngCharacterMain res;

	protected override bool isOldDesign { get { return false; } }

	protected override Title firstViewId { get { return Title.IngCharacterDetail; } }

	void Start()
	{
		// Expects the scene to have been loaded with a CharacterDetailLoadParameter, whose id is
		// sent as the characterId request parameter.
		var param = SceneManager.Instance.LoadParameter as CharacterDetailLoadParameter;
		var request = makeSceneRequest<NetworkModel.ResIngCharacterMain>(
			new Donuts.Network.StringParam<long>("characterId", param.CharacterId));

		request.OnSuccess += res => {
			this.res = res;

			// キャラ名
			charName.text = res.character.Master.CharacterName;

			// 立ち絵
			initTask.EnqueueLoadTexture(res.character.Master.GetNormalStandingIllustFileName(), t => {
				charImage.texture = t;
			});

			// キャラ名背景
			initTask.EnqueueLoadTexture(string.Format("pvp_live_3_bg_name_{0:D2}.png", res.character.characterId), t => {
				// Point filtering keeps the name art's pixels unblended when scaled. The file name
				// pads the id to two digits, so id 7 loads pvp_live_3_bg_name_07.png.
				t.filterMode = FilterMode.Point;
				backgroundName.texture = t;
			});

			// キャラ背景
			initTask.EnqueueLoadTexture(string.Format("ing_character_{0:D3}_l.png", res.character.characterId), t => {
				// This file name pads the id to three digits, so id 7 gives
				// ing_character_007_l.png.
				backgroundCharacter.texture = t;
			});


			// SegmentId indexes the three color arrays directly, so each array needs an entry at
			// every segment id in use.
			var segmentId = res.character.Master.SegmentId;

			background.color = backgroundColors[segmentId];
			nameFrame.color = nameFrameColors[segmentId];
			nameOutlines.ForEach(t => t.effectColor = nameColors[segmentId]);

			initializeButtons(res.character);

			// Lesson, mail and status UI appear only for characters that can take lessons; those
			// characters also get a taller name frame.
			toggleUIs(res.character.canLesson);
			if (res.character.canLesson)
			{
				commonData.SetData(res.character.ingLevel, res.character.ingPoint, res.character.tension);
				nameFrame.rectTransform.AddSizeDeltaY(NameFrameHeightOffset);
			}

			// Slots are created before SetData fills them. OnReload is hooked before the first
			// updateDisplay, so later slot changes also refresh the stat texts.
			slotManager.CreateSlots();
			slotManager.SetData(res.ornamentList, res.character.characterId, res.character.slot);
			slotManager.OnReload += updateDisplay;
			updateDisplay();

			initializeForLesson(res.trainingList, (int)res.ticketNum);

			// The attach-all menu takes a map from character id to slot count; here it holds just
			// this character.
			var characters = new Dictionary<long, long>()
			{
				{ res.character.characterId, res.character.slot }
			};
			attachAllMenu.SetData(characters);
			attachAllMenu.OnAttachAll += _ => {
				// After attaching, the slots are rebuilt from the player's ornament list filtered
				// to this character, not from the first response.
				var userOrnaments = Player.Instance.UserOrnamentList.
									Where(o => o.characterId == res.character.characterId).
									ToArray();

				slotManager.SetData(userOrnaments, res.character.characterId, res.character.slot);

				updateDisplay();
			};

			// The mail badge starts from the response flag. After that it is recomputed whenever
			// the mail list updates, and it shows if any mail for this character is unread.
			mailNotify.SetActive(res.isNewMail);
			mailSelectMenu.ListManager.OnUpdateData += datas => mailNotify.SetActive(
				datas.
				Where(d => d.ResData.characterId == param.CharacterId).
				Any(d => d.ResData.unread));

			// ==============
			// 最後に必要な演出が残ってたらここに。
			// 終了後 startTask を呼びましょう。
			// ==============
			startTask(() => {
				// 特訓中の子の点滅演出
				lessonPulses.ForEach(i => i.gameObject.SetActive(res.character.selfishMode));

				// スロット解放演出
				showSlotReleasePopup(res);
			});
		};
		// None of the setup above runs until this request succeeds.
		StartCoroutine(request.Connect());
	}

	void initializeButtons(NetworkModel.IngCharacter character)
	{
		// オーナメント一括装備
		attachAllOrnamentButton.AddTapSE();
		attachAllOrnamentButton.onClick.AddListener(attachAllMenu.Show);
		// Attach-all is disabled when the character has no slots.
		attachAllOrnamentButton.interactable = character.slot > 0;

		// オーナメント一括解除
		detachAllOrnamentButton.AddTapSE();
		detachAllOrnamentButton.onClick.AddListener(() =>
		{
			// Detaching happens only through the popup's OK button; Cancel has no action.
			LegoPopup.CreateInstance(popup => {
				popup.UpdateTitle(MessageID.ButtonLabelConfirm);
				popup.AddText(MessageID.OrnamentDetachAllConfirm);
				popup.AddButton(MessageID.ButtonLabelOK, () => connectDetachAllOrnament(character), SE.ButtonTap);
				popup.AddButton(MessageID.ButtonLabelCancel, null, SE.ButtonCancel);
			}, PopUpAlphaType.Light);
		});

		// 特訓
		lessonButton.AddTapSE();
		lessonButton.onClick.AddListener(() => ShowLessonSelectPopup(character));

		// メール
		mailButton.AddTapSE();
		mailButton.onClick.AddListener(() => connectMailList(character.characterId));

		// エピソード
		episodeButton.AddTapSE();
		episodeButton.onClick.AddListener(() => {
			// Reads the stored res rather than the character argument; Start passes res.character,
			// so both refer to the same character.
			var param = new EpisodeLoadParameter((int)res.character.characterId, null, null);
			SceneManager.Instance.LoadScene(Scene.Episode, param);
		});
	}

	void toggleUIs(bool canLesson)
	{
		lessonButton.gameObject.SetActive(canLesson);
		mailButton.gameObject.SetActive(canLesson);
		charIngStatusPrent.gameObject.SetActive(canLesson);
	}

	void connectDetachAllOrnament(NetworkModel.IngCharacter character)
	{
		// Collects the ids of every user ornament on this character before the request, so the
		// same ids are detached locally on success.
		var detachOrnamentIds =
			Player.Instance.UserOrnamentList.
			Where(o => o.characterId == character.characterId).
			Select(o => o.userOrnamentId).
			ToArray();

		var request = ApiClient.Instance.MakeRequest<NetworkModel.ResIngCharacterOrnamentTakeoffSetbundle>(
			new Donuts.Network.ListParam<long>("userOrnamentIds", detachOrnamentIds));

		request.OnSuccess += res => {
			Player.Instance.DetachOrnaments(detachOrnamentIds);

			// Ornaments the server reports as broken are removed from the player's list entirely;
			// a null or empty list skips this step.
			if (res.brokenOrnamentList != null && res.brokenOrnamentList.Length > 0)
			{
				Player.Instance.RemoveOrnaments(res.brokenOrnamentList.Select(o => o.brokenOrnament).ToArray());
			}

			var userOrnaments = Player.Instance.UserOrnamentList.
								Where(o => o.characterId == character.characterId).
								ToArray();
			slotManager.SetData(userOrnaments, character.characterId, character.slot);
			updateDisplay();
		};
		StartCoroutine(request.Connect());
	}

	void connectMailList(long characterId)
	{
		// Fetches the full mail list; the menu then filters it to this character under the
		// Character category.
		var request = ApiClient.Instance.MakeRequest<NetworkModel.ResIngMailMain>();
		request.OnSuccess += res => {
			mailSelectMenu.SetData(res, IngMailListManager.FilterCategory.Character, characterId);
			mailSelectMenu.Show();
		};
		StartCoroutine(request.Connect());
	}

	void updateDisplay()
	{
		// Every stat text comes from the character master's IngEffect, with each value paired with
		// the font size for its row.
		var ingEffect = res.character.Master.IngEffect;

		ingAtk.text = ingEffect.GetDisplayString(ingEffect.LevelEffectAtk, PercentageFontSize);
		ingHp.text = ingEffect.GetDisplayString(ingEffect.LevelEffectHP, PercentageFontSize);

		ornamentAtk.text = ingEffect.GetDisplayString(ingEffect.OrnamentEffectAtk, PercentageFontSize);
		ornamentHp.text = ingEffect.GetDisplayString(ingEffect.OrnamentEffectHP, PercentageFontSize);

		totalAtk.text = ingEffect.GetDisplayString(ingEffect.Atk, PercentageFontSizeForTotal);
		totalHp.text = ingEffect.GetDisplayString(ingEffect.HP, PercentageFontSizeForTotal);

		// Detach-all is enabled only while the player's list holds at least one ornament on this
		// character.
		detachAllOrnamentButton.interactable = Player.Instance.UserOrnamentList.Any(o => o.characterId == res.character.characterId);
	}
}
