/*
 * Plays the end-of-event sequence as a chain of panels stepped by taps. Play loads the ADV sound
 * cue and keeps the team IDs. It sets the header, queues the logo and character textures, fills
 * the rank display and team scores, and shows the first panel once the queued loads have run. Each
 * panel's OnFinish releases the input block and shows the tap button. onTapNext uses phase to
 * destroy the current panel and activate the next one while input stays blocked. A tap on the last
 * panel plays the EventEnd ADV, which receives onFinish and so ends by destroying this object.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Linq;
using Mellarix;

using ANM = JackADVType;

/// <summary>
/// JACKイベント終了演出
/// </summary>
public class JackEventEndAnimation : MonoBehaviour
{
	[SerializeField]
	JackTeamIconHeader header = default;
	[SerializeField]
	AnimationCallback[] panels = default;
	[SerializeField]
	Button tapToNext = default;

	[SerializeField]
	RawImage logo = default;

	[SerializeField]
	RawImage character = default;
	[SerializeField]
	RawImage characterName = default;
	[SerializeField]
	Text characterNameText = default;

	[SerializeField]
	ImageString eventPoint = default;

	[SerializeField]
	Image rankImage = default;
	[SerializeField]
	Sprite[] rankSprites = default;
	[SerializeField]
	Transform rankContainer = default;
	[SerializeField]
	Image rankNumberBase = default;
	[SerializeField]
	Sprite[] rankNumberSprites = default;
	[SerializeField]
	GameObject outRanking = default;

    [SerializeField]
	JackTeamRankingPanel teamRanking = default;

	/// <summary>
	/// Index of the panel now shown, advanced by onTapNext.
	/// </summary>
	int phase;
	long[] teamRankIdList;
	Action onFinish;

	/// <summary>
	/// 演出開始
	/// </summary>
	/// <param name="data">JackTopで受け取ったデータ</param>
	/// <param name="onFinish">終了後処理</param>
	public void Play(NetworkModel.ResJackTop data, Action onFinish)
	{
		SoundManager.Instance.LoadCue(CueSheet.AdvSE);

		teamRankIdList = data.eventEndAnimation.teamInfoList.Select(t => t.teamId).ToArray();
		this.onFinish = onFinish;
		// Appended after the caller's handler, so the caller's code runs before this object is
		// destroyed.
		this.onFinish += () => Destroy(gameObject);

		header.SetHeader(data.jackUserStatus.teamInfo.teamId);

		tapToNext.onClick.AddListener(onTapNext);
		tapToNext.AddTapSE();

		var task = new TaskQueue();

		// JACKロゴ画像読み込み
		task.EnqueueLoadTexture("jack_logo.png", tex => logo.texture = tex);

		// キャラクターとランキングのパネル
		setCharacterRankingPanel(task, data);

		// チーム得点
		teamRanking.SetData(data.eventEndAnimation.teamInfoList, t => t.totalScore);

		// 演出の次へ
		panels.ForEach(p => p.OnFinish += () =>
		{
			InputBlocker.Instance.Release();
			tapToNext.gameObject.SetActive(true);
		});

		// Queued after the texture loads, so the first panel appears only after those steps.
		task.Enqueue(() => panels[0].gameObject.SetActive(true));

		task.Start();
	}

	/// <summary>
	/// キャラクターとランキングのパネルを作ります
	/// </summary>
	void setCharacterRankingPanel(TaskQueue task, NetworkModel.ResJackTop data)
	{
		var charaMaster = CharacterMaster.GetByPK(data.jackUserStatus.teamInfo.characterId);
		var cardMaster = CardMaster.GetByPK(charaMaster.CharaNormalImageId);

		task.EnqueueLoadTexture(charaMaster.GetNormalStandingIllustFileName(), tex => character.texture = tex);
		task.EnqueueLoadTexture(cardMaster.GetNameBGFileName(), tex => characterName.texture = tex);

		// Prefixes the text already set on the label rather than replacing it.
		characterNameText.text = charaMaster.CharacterName + characterNameText.text;

		var ranking = data.eventEndAnimation.ranking;

		// A ranking of 0 shows the out-of-ranking marker.
		if (ranking == 0)
		{
			outRanking.gameObject.SetActive(true);
		}
		else if (ranking < rankSprites.Length)
		{
			rankImage.gameObject.SetActive(true);
			rankImage.sprite = rankSprites[ranking];
		}
		else
		{
			rankContainer.gameObject.SetActive(true);
			// Splits the rank into digits from last to first. For 123 the clones get digits 3, 2
			// and 1, and each goes to the front, so they read 1, 2, 3. rankNumberSprites needs one
			// sprite for each digit 0–9.
			for (; ranking > 0; ranking /= 10)
			{
				var number = Instantiate(rankNumberBase);
				number.transform.SetParent(rankContainer);
				number.transform.SetAsFirstSibling();
				number.sprite = rankNumberSprites[ranking % 10];
			}
			// Only the cloned digits stay under the container; the template is removed.
			Destroy(rankNumberBase.gameObject);
		}

		eventPoint.SetText(data.jackUserStatus.numEventPoint);
	}

	void onTapNext()
	{
		// A tap on the final panel hands off to the EventEnd ADV with the team ID list and does
		// not advance phase.
		if (phase == panels.Length - 1)
		{
			ANM.EventEnd.Play(onFinish, 0, teamRankIdList);
			return;
		}

		// Input stays blocked until the next panel's OnFinish releases it and shows the tap button
		// again.
		InputBlocker.Instance.Block();

		Destroy(panels[phase].gameObject);
		phase++;
		panels[phase].gameObject.SetActive(true);

		tapToNext.gameObject.SetActive(false);
	}
}
