/*
 * Plays the end-of-round result for one team. CreateInstance blocks input before the prefab loads;
 * ShowTapToNext must later release that block and show the button. Play sets the header and an
 * ordinal title, and ranks teams by score gained this round. A tap opens JackRankingPopup with
 * total scores. Closing it plays the RoundEnd ADV with teams ordered by total score, then runs
 * onFinish, which destroys this object.
 */
using Mellarix;
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Linq;

using ANM = JackADVType;

/// <summary>
/// 各JACK.01〜JACK.03終了時演出
/// </summary>
public class JackRoundEndAnimation : MonoBehaviour
{
	[SerializeField]
	JackTeamIconHeader header = default;
	[SerializeField]
	Text title = default;
	[SerializeField]
	JackTeamRankingPanel ranking = default;
	[SerializeField]
	Button tapToNext = default;

	/// <summary>
	/// インスタンスを作成
	/// </summary>
	/// <param name="callback">作成完了後処理</param>
	public static void CreateInstance(Action<JackRoundEndAnimation> callback)
	{
		InputBlocker.Instance.Block();

		ResourceManager.Instance.InstantiatePrefab("Jack/RoundEnd", callback);
	}

	/// <summary>
	/// 演出開始
	/// </summary>
	/// <param name="teamId">表示する対象のチームのID</param>
	/// <param name="data">チーム得点情報 JackTopから受け取ったもの</param>
	/// <param name="onFinish">終了時処理</param>
	public void Play(long teamId, NetworkModel.JackRoundEndAnimation data, Action onFinish)
	{
		header.SetHeader(teamId);

		// Prefixes the round's ordinal to the text already on the title.
		title.text = data.roundId.ToOrdinal() + title.text;
		// モテ期の獲得得点を表示
		ranking.SetData(data.teamInfoList, t => t.nowScore - t.prevScore);

		onFinish += () => Destroy(gameObject);

		tapToNext.onClick.AddListener(() =>
		{
			BasePopUp<JackRankingPopup>.CreateInstance(popup =>
			{
				// The popup shows totals (nowScore), while the main panel shows this round's gain
				// (nowScore minus prevScore).
				popup.GetComponentInChildren<JackTeamRankingPanel>().SetData(data.teamInfoList, t => t.nowScore);

				popup.OnClose += () =>
				{
					// Team IDs go from highest to lowest current total score.
					var ids = data.teamInfoList.OrderByDescending(t => t.nowScore).Select(t => t.teamId).ToArray();
					ANM.RoundEnd.Play(onFinish, data.roundId, ids);
				};

				popup.Show();
			}, PopUpAlphaType.Light);
		});

		tapToNext.AddTapSE();
	}

	/// <summary>
	/// 次へボタンを有効化
	/// </summary>
	public void ShowTapToNext()
	{
		InputBlocker.Instance.Release();
		tapToNext.gameObject.SetActive(true);
	}
}
