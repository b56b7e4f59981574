/*
 * Runs the pre-battle screen as a chain of animation callbacks. Start reads the battle data from
 * the scene load parameter, fills both user panels and queues roulette jacket textures on
 * initTask. Then startTask blocks input and flashes the jackets, ending on the decided chart, and
 * the song-decide animation sets the title and starts the BGM. The panel fade-in and the status-up
 * effects follow, then the ready panel appears. Tapping ready plays the VS animation, and a leader
 * voice line leads into the LiveBattle scene. Input is blocked during the roulette and again from
 * the ready tap until the voice finishes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Donuts.Common;
using Helpers;
using MiscExtension;
using UnitSelect;
using UnityEngine;
using UnityEngine.UI;

public class LiveBattlePreparationManager : SceneBase
{
	/// <summary> ランダムで表示する画像の数 </summary>
	private const int RandomImageNum = 2;
	/// <summary> 画像切り替えの時間 </summary>
	private const float FlashTime = 0.3f;
	/// <summary> 曲開始の補正時間 </summary>
	private const float SongStartOffset = 0.2f;
	/// <summary> 曲の開始前にユニットのステータスが上がる演出をする時間 </summary>
	private const float StatusUpAnimationTime = 1f;

	[SerializeField] private Animation panelFadeInAnimation;
	[SerializeField] private AnimationCallback panelFadeInAnimationCallback;
	[SerializeField] private LiveBattlePreparationPanel mePanel;
	[SerializeField] private LiveBattlePreparationPanel enemyPanel;
	[SerializeField] private RawImage jacket;
	[SerializeField] private Animation songDecideAnimation;
	[SerializeField] private AnimationCallback songDecideAnimationCallback;
	[SerializeField] private Text chartName;
	[SerializeField] private Button unitConfirmButton;
	[SerializeField] private PreLiveReadyPanel readyPanel;
	[SerializeField] private Animation vsShowAnimation;
	[SerializeField] private AnimationCallback vsShowAnimationCallback;
	[SerializeField] private LiveBattleUnitConfirmPopup unitConfirmPopup;

	/// <summary> ジャケット表示の確定 </summary>
	private GearbattleChartMaster chart;

	/// <summary> ジャケット候補 </summary>
	private List<Texture2D> flashImages = new List<Texture2D>();
	
	protected override bool isOldDesign { get { return false; } }
	protected override bool hasTriangles { get { return false; } }
	protected override string backgroundByFileName { get { return "battle_UI_TOP.jpg"; } }
	protected override BgmID bgm { get { return BgmID.UserBattle; } }

	private void Start()
	{
		var parameter = SingletonMonoBehaviour<SceneManager>.Instance.LoadParameter as LiveBattleLoadParameter;
		var data = parameter.Data;
		SoundManager.Instance.LoadCue(CueSheet.LiveBattle);

		// 属性表示ポップアップを隠しつつ初期化
		unitConfirmPopup.Initialize();

		// 属性表示押下
		ButtonExtension.AddTapSE(unitConfirmButton);
		unitConfirmButton.onClick.AddListener(() =>
		{
			unitConfirmPopup.UpdateStatus(data.player);
			unitConfirmPopup.InitializeToggle(new[] { data.player, data.enemy });
			unitConfirmPopup.Show();
		});

		mePanel.Initialize(initTask, data.player);
		enemyPanel.Initialize(initTask, data.enemy);
		// The chosen chart must be set before setSongRoulette, whose exclusion filter reads
		// chart.Id.
		chart = GearbattleChartMaster.GetByPK(data.battleInfo.musicId);

		setSongRoulette(initTask);

		// 楽曲ルーレットのアニメーションが終了したら
		songDecideAnimationCallback.OnTrigger += () =>
		{
			// 曲タイトル設定＆BGM再生
			chartName.text = chart.ChartName;
			// Four beats at the chart's BPM minus the offset, e.g. 120 BPM gives 60/120*4 - 0.2 =
			// 1.8, passed as the third PlayBGM argument.
			var startTime = 60f / chart.Bpm * 4 - SongStartOffset;
			SoundManager.Instance.PlayBGM(chart.FileName, true, startTime);
		};

		songDecideAnimationCallback.OnFinish += () => panelFadeInAnimation.Play();
		panelFadeInAnimationCallback.OnFinish += () =>
		{
			// パネルの表示アニメーションが終了したら
			mePanel.StartStatusUpAnimation();
			enemyPanel.StartStatusUpAnimation();
			// ステータス上昇があった場合はSE
			if (mePanel.IsStatusUp || enemyPanel.IsStatusUp)
			{
				LiveBattleSE.DamageStart2.Play();
			}

			// Keeps input blocked for StatusUpAnimationTime (1 second) so the status-up effect
			// finishes, then releases the block taken at startTask.
			StartCoroutine(GameUtility.WaitSeconds(() =>
			{
				InputBlocker.Instance.Release();
				readyPanel.gameObject.SetActive(true);
				readyPanel.PlayFade();
			}, StatusUpAnimationTime));
		};


		// バトル開始アニメーションを表示＆開始
		readyPanel.Initialize(() =>
		{
			InputBlocker.Instance.Block();
			vsShowAnimation.Play();
			SoundManager.Instance.PlaySE(SE.ButtonTap);
			readyPanel.gameObject.SetActive(false);
		});
		vsShowAnimationCallback.OnFinish += () =>
		{
			// The voice comes from the first card of the player's first team; the id is
			// zero-padded to three digits, e.g. 7 becomes "007".
			var charaId = CardMaster.GetByPK(data.player.teamList[0].cardList[0].cardId).CharacterId;
			SoundManager.Instance.PlayVoiceWithLoadCue("vo_general_" + charaId.ToString("000") + "_004_001", CueSheet.general, charaId, () =>
			{
				InputBlocker.Instance.Release();

				// ライブバトルへ遷移
				SoundManager.Instance.StopBGM();
				// Passes the same load parameter on so the battle scene receives this screen's
				// battle data.
				SingletonMonoBehaviour<SceneManager>.Instance.LoadScene(Scene.LiveBattle, SingletonMonoBehaviour<SceneManager>.Instance.LoadParameter);
			});
		};

		startTask(() =>
		{
			InputBlocker.Instance.Block();
			StartCoroutine(startSongRouletteAnimation());
		});
	}

	private void setSongRoulette(TaskQueue queue)
	{
		// 有効な楽曲をランダムに並べてリストに
		var validChart = MasterBase<GearbattleChartMaster>.Load()
			.Where(c => c.Rate != 0);
		// Sorting by fresh GUIDs shuffles every chart whose Rate is nonzero, including the chosen
		// one.
		var charts = validChart
			.OrderBy(i => Guid.NewGuid())
			.ToList();

		// その後、選ばれた曲以外の曲から指定された枚数選出し追加
		var restCharts = validChart.Where(c => c.Id != chart.Id);
		// At most RandomImageNum (2) decoys are added; with fewer other valid charts, all of them
		// are used.
		int restCount = Mathf.Min(restCharts.Count(), RandomImageNum);
		charts.AddRange(restCharts
			.OrderBy(i => Guid.NewGuid())
			.Take(restCount));

		// 最後に決定したやつを入れる
		charts.Add(chart);

		// The textures reach flashImages through load callbacks on the queue, which the roulette
		// coroutine then flashes in list order.
		charts.ForEach(c => queue.EnqueueLoadTexture(string.Format("music_{0:D4}_01_l.jpg", c.Id), t => flashImages.Add(t)));
	}

	private IEnumerator startSongRouletteAnimation()
	{
		foreach (var jacketTexture in flashImages)
		{
			jacket.texture = jacketTexture;
			// Each jacket stays up for FlashTime (0.3 s) before the next; the song-decide
			// animation plays after the last one.
			yield return new WaitForSeconds(FlashTime);
		}
		songDecideAnimation.Play();
	}
}
