/*
 * Prepares and plays the short jacket flash shown before unit selection. SetDatas picks the
 * selected chart plus up to four other charts at random and queues loading their jackets into
 * flashImages. It runs the caller's callback after those loads and stores the selected chart in
 * the session. Show then steps through the loaded textures FlashTime apart before loading the unit
 * select scene.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Donuts;
using Donuts.Common;
using UnityEngine;
using UnityEngine.UI;
using Donuts.Network;
using NetworkModel;

public class PvpTopSongSelectManager : MonoBehaviour
{
	[SerializeField]
	Image heading;
	[SerializeField]
	Sprite headingSprite;

	[SerializeField]
	Image selectedLevelImage;
	[SerializeField]
	Sprite[] selectedLevelSprites;

	[SerializeField]
	RawImage jacketImage;
	[SerializeField]
	FrameTween[] scopeTweens;

	ResPvpLiveChartUnit res;

	const int RandomImageNum = 4;
	const float FlashTime = .3f;

	List<Texture2D> flashImages = new List<Texture2D>();

	public void SetDatas(ResPvpLiveChartUnit res, System.Action callback)
	{
		this.res = res;
		var charts = res.pvpEventChartList;

		// First throws if no chart is marked as selected.
		var selectedChart = charts.First(c => c.isSelected);

		var task = new TaskQueue();

		// The chart's Difficulty value indexes the sprite array directly.
		selectedLevelImage.sprite = selectedLevelSprites[selectedChart.chartList.Master.Difficulty];

		var nonSelectedList = charts.Where(c => !c.isSelected);

		// Ordering by fresh GUIDs shuffles the list. With fewer than four other charts, Take
		// returns all of them.
		var images = nonSelectedList.OrderBy(i => System.Guid.NewGuid()).Take(RandomImageNum).ToList();

		//ランダムで選ばれた4つのジャケットと選択された難易度画像を遷移時に表示するので、一番上に追加しておく
		images.Add(selectedChart);

		images.ForEach(chart =>
		{
			task.EnqueueLoadTexture(chart.chartList.GetJacketName(), t => flashImages.Add(t));
		});

		// The callback is queued after every texture load.
		task.Enqueue(callback);
		task.Start();

		Player.Instance.SetSession(SessionKey.LiveStageChart, selectedChart.chartList);
	}

	public void Show()
	{
		heading.sprite = headingSprite;

		gameObject.SetActive(true);

		StartCoroutine(startAnimation());
	}

	IEnumerator startAnimation()
	{
		foreach(var image in flashImages)
		{
			jacketImage.texture = image;
			scopeTweens.ForEach(t =>
			{
				t.gameObject.SetActive(true);
				t.StartTween();
			});
			yield return new WaitForSeconds(FlashTime);
		}

		var param = SingletonMonoBehaviour<SceneManager>.Instance.LoadParameter as PvpUnitSelectLoadParameter;

		// An existing PvpUnitSelectLoadParameter is reused. Otherwise a new one carries the chart
		// response's time limit.
		SingletonMonoBehaviour<SceneManager>.Instance.LoadScene(Scene.PvpUnitSelect, param ?? new PvpUnitSelectLoadParameter(res.timeLimit));
	}
}
