/*
 * Builds the jack map scene from one server response and then plays its intro. Start fetches the
 * data, sets up the UI and creates every line and site from their templates. playAnimation then
 * fills animationQueue in play order: first-visit story, round end, map update, guerrilla, reward
 * popups, and finally the UI reveal. Each step moves the chain on by calling animationQueue.Next.
 * The map's scroll position is saved on destroy and restored only when no intro step ran.
 */
using UnityEngine;
using System.Collections;
using System.Linq;
using UnityEngine.UI;
using System.Collections.Generic;
using Donuts.Common;


public class JackMapManager : JackSceneBase
{
	private const float SiteAnimationInterval = 0.2f;
	private const float LineFadeDuration = 0.5f;
	private const float UIFadeDuration = 0.5f;


    #region fields

    [SerializeField]
    RawImage background;
    [SerializeField]
    Image mapBaseImageSmall;
    [SerializeField]
    GameObject mapBaseImageBig;
    [SerializeField]
    Animation mapUpdateStartAnimation;


	/// <summary>
	/// changedSites and changedLines hold only objects whose previous and current team differ; the
	/// update animation replays their change.
	/// </summary>
	List<JackMapSite> sites;
	List<JackMapSite> changedSites;
	List<JackMapLine> changedLines;

	[SerializeField]
	CanvasGroup uiCanvas;
	[SerializeField]
	JackMapRoundPanel roundPanel;
	[SerializeField]
	MessageBar messageBar;
	[SerializeField]
	RawImage messageBarCharacter;
	[SerializeField]
	GaugeManager charismaGauge;
	[SerializeField]
	Button unitButton;
	[SerializeField]
	JackBoostPanel boostPanel;
	[SerializeField]
	Button prizeShopButton;

	[SerializeField]
	MapPanel map;
	[SerializeField]
	JackMapLine lineBase;
	[SerializeField]
	JackMapSite siteBase;

	[SerializeField]
	Text bossOpenTimer;
	[SerializeField]
	Text bossCloseTimer;
	[SerializeField]
	GameObject bossFinishIcon;


	NetworkModel.ResJackMap data;


	TaskQueue animationQueue = new TaskQueue();

	void playAnimation()
	{
		if (data.eventInfo.IsFirst) {
			animationQueue.Enqueue(() => {
				JackADVType.MapFirst.Play(animationQueue.Next);
			});
		}

		data.AddRoundEndAnimationTask(animationQueue, data.teamId, transform);

		var info = data.eventInfo;
		if (info.ShouldPlayAnimation) {
			animationQueue.Enqueue(prepareMapUpdateAnimation);
		}

		var now = Utility.GetUnixTime();
		// The guerrilla intro needs a map update and a current time strictly inside the boss
		// window.
		if (info.IsMapUpdated && info.bossStartTime < now && now < info.bossEndTime) {
			animationQueue.Enqueue(playGuerrillaAnimation);
		}

		data.AddEventPointRewardPopupTask(animationQueue);

		// Count is read before the reveal step is added, so isStart means no intro step was
		// queued; only then is the saved map position restored, otherwise it is dropped.
		var isStart = (animationQueue.Count == 0);
		if (isStart) {
			map.transform.localPosition = Player.Instance.GetSession(SessionKey.JackMapPosition, map.transform.localPosition);
		}
		else {
			Player.Instance.DeleteSession(SessionKey.JackMapPosition);
		}
		

		// Last step, with no Next call: eases uiCanvas alpha over 0.5s, then shows attack icons,
		// the large base image and the boss timers.
		animationQueue.Enqueue(() => {
			StartCoroutine(GameUtility.Easing(UIFadeDuration, f => {
				uiCanvas.alpha = f;;
			}, null));

			sites.ForEach(s => s.ShowAttackIcon(data.teamId));

			mapBaseImageBig.SetActive(true);

			showBossInfo();

			info.UpdateLastState();
		});


		var param = SceneManager.Instance.LoadParameter as JackMapLoadParameter;
		// With no intro pending, a nonzero SiteId opens that site's popup by invoking its button.
		if (isStart && param != null && param.SiteId != 0) {
			var site = sites.FirstOrDefault(s => s.Site.siteId == param.SiteId);
			site.Button.onClick.Invoke();
		}

		animationQueue.Start();
	}

	void prepareMapUpdateAnimation()
	{ 
		// Lines and sites are set to their previous-team look first, so the later animation shows
		// the change.
		changedLines.ForEach(l => l.ChangePrevSprite());

		changedSites.ForEach(s => s.ShowRipple());

		JackADVType.MapUpdate.Play(() => {
			StartCoroutine(playMapUpdateAnimation());
		});
	}

	IEnumerator playMapUpdateAnimation()
	{
		// Input stays blocked through the whole update animation until after Next; with 5 changed
		// sites, the 0.2s stagger alone takes 1 second.
		InputBlocker.Instance.Block();

		mapUpdateStartAnimation.Play();

		yield return new WaitWhile(() => mapUpdateStartAnimation.isPlaying);

		changedLines.ForEach(l => l.Fade(0, LineFadeDuration));
		
		foreach (var site in changedSites) {
			site.UpdateAnimation.Play();
			
			yield return new WaitForSeconds(SiteAnimationInterval);
		}

		changedLines.ForEach(l => {
			l.ChangeNowSprite();
			l.Fade(1, LineFadeDuration);
		});

		yield return new WaitForSeconds(1);

		// The queue advances before the background eases to white, so the next step overlaps that
		// 0.5s fade.
		animationQueue.Next();

		InputBlocker.Instance.Release();

		var nowColor = background.color;

		StartCoroutine(GameUtility.Easing(UIFadeDuration, r => {
			background.color = Color.Lerp(nowColor, Color.white, r);
			mapBaseImageSmall.color = new Color(1, 1, 1, r);
		}, null));
	}

	void playGuerrillaAnimation()
	{
		InputBlocker.Instance.Block();

		// The prefab keeps its world position under this scene; when it finishes, it is destroyed,
		// input is released and the guerrilla story plays before Next.
		ResourceManager.Instance.InstantiatePrefab<AnimationCallback>("Jack/Guerrilla", obj => {
			obj.transform.SetParent(transform, true);

			obj.OnFinish += () => {
				Destroy(obj.gameObject);
				InputBlocker.Instance.Release();

				JackADVType.GuerrillaStart.Play(animationQueue.Next);
			};	
		});	
	}

	protected override BgmID bgm {
		get { return BgmID.Jack; }
	}
    #endregion

    #region MonoBehaviour

	void Start()
    {
		NetworkModel.JackEventInfoBase.Load();


		var request = makeSceneRequest<NetworkModel.ResJackMap>();
		request.OnSuccess += res => {
			data = res;

			Player.Instance.EventCP.UpdateForJack(res.boost);

			initializeUI();

			initializeMap();

			startTask(() => {
				playAnimation();

				res.eventInfo.UpdateLastState();
			});
		};
		StartCoroutine(request.Connect());
    }

	void initializeUI()
	{
		roundPanel.SetData(data);

		charismaGauge.StartUpdate();

		var editParam = new UnitEditLoadParameter(canOpenHelp:true, editType:UnitEditManager.EditType.Battle, teamId:data.teamId);
		unitButton.onClick.AddListener(() => {
			SceneManager.Instance.LoadScene(Scene.UnitEdit, editParam);
		});
		unitButton.AddTapSE();

		boostPanel.Initialize();

		prizeShopButton.AddTapSE();
		prizeShopButton.onClick.AddListener(() => {
			var p = new PrizeShopLoadParameter(RewardType.EventPoint, 7);
			SceneManager.Instance.LoadScene(Scene.PrizeShop, p);
		});

		var info = data.eventInfo.messageInfo;
		messageBar.UpdateText(info.text, info.time);
		initTask.EnqueueLoadTexture(info.fileName, tex => {
			messageBarCharacter.texture = tex;
		});
	}

	void initializeMap()
	{
		map.Initialize(initTask, "bg_904.jpg");
		map.EnableDrag();

		// ToList builds and links every line, unchanged ones too, but keeps only the changed
		// lines; First throws if a line names a site missing from the response.
		changedLines = JackLineMaster.Load()
			.Select(con => {
				var site1 = data.siteInfoList.First(i => i.siteId == con.SiteId1);
				var site2 = data.siteInfoList.First(i => i.siteId == con.SiteId2);
				
				site1.LinkedSiteInfoList.Add(site2);
				site2.LinkedSiteInfoList.Add(site1);
				
				var line = Instantiate(lineBase);
				line.transform.SetParent(lineBase.transform.parent, false);
				line.SetData(site1, site2);
				
				return line;
			})
				.Where(o => o.IsChanged)
				.ToList();
		Destroy(lineBase.gameObject);

		
		sites = data.siteInfoList.Select(info => {
			var site = Instantiate(siteBase);
			site.transform.SetParent(siteBase.transform.parent, false);
			site.SetData(info);
			return site;
		}).ToList();

		changedSites = sites.Where(o => o.IsChanged).ToList();
		Destroy(siteBase.gameObject);
		
	}

	void showBossInfo()
	{
		var info = data.eventInfo;
		var site = sites.First(s => s.SiteType == JackMapSite.Type.Boss);

		// bossEndTime 0 means the boss is over: only the finish icon shows, and the boss button
		// keeps the disabled state from SetData.
		if (info.bossEndTime == 0) {
			bossFinishIcon.SetActive(true);
			return;
		}

		var now = Utility.GetUnixTime();
		// Example: now 1000 and start 1600 give a closed boss, a 600-second count on
		// bossCloseTimer and a disabled button.
		var isOpen = now >= info.bossStartTime;
		var time = (isOpen ? info.bossEndTime : info.bossStartTime) - now;
		var timer = isOpen ? bossOpenTimer : bossCloseTimer;

		timer.gameObject.SetActive(true);

		StartCoroutine(GameUtility.UpdateTimer(time, t => {
			timer.text = GameUtility.UnixTimeToFormattedTime(t, "{0:D2}:{1:D2}:{2:D2}");
		}, null));

		site.Button.interactable = isOpen;
	}

	void OnDestroy()
	{
		Player.Instance.SetSession(SessionKey.JackMapPosition, map.transform.localPosition);
	}

    #endregion

}

public class JackMapLoadParameter : ISceneLoadParameter
{
	/// <summary>
	/// SiteId 0 opens no site.
	/// </summary>
	public JackMapLoadParameter(long siteId)
	{
		SiteId = siteId;
	}

	public long SiteId { get; private set; }
}
