/*
 * Wires the my-page buttons. Each button gets a tap sound and an action: most load a scene, while
 * the menu, news and info buttons open the menu, a web view or a popup. Badge ids from the
 * response switch on a "Notify" child, and number badges show counts of information, presents and
 * mail. Initialize must run before ShowNotify, because it stores badgeList. Reload adds pulsing
 * highlights to the live and scout buttons for players below level 10.
 */
using Donuts.Common;
using NetworkModel;
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class MyPageButtonManager : MonoBehaviour
{
	private const float Speed = 1f;

	private const float ScaleMax = 1f;

	private const float AlphaMax = 0.7f;

	private const float AlphaRate = 1.5f;

	private const int EmphasisLimit = 10;

	[SerializeField]
	[Header("右下のボタン")]
	private Button liveStage;

	[SerializeField]
	private Image livePulse;

	[SerializeField]
	private Button scout;

	[SerializeField]
	private Image scoutPulse;

	[SerializeField]
	private MyPageIngHomeButtonGroup ingButton;

	[SerializeField]
	private ImageString ingMailNum;

	[Header("左下のボタン")]
	[SerializeField]
	private Button menu;

	[SerializeField]
	private Button gacha;

	[SerializeField]
	private Button episode;

	[SerializeField]
	private Button unit;

	[SerializeField]
	private Button produceLesson;

	[Header("左のボタン")]
	[SerializeField]
	private Button news;

	[SerializeField]
	private Button info;

	[SerializeField]
	private ImageString infoNum;

	[SerializeField]
	private Button present;

	[SerializeField]
	private ImageString presentNum;

	[SerializeField]
	private Image presentFull;

	[SerializeField]
	private Button mission;

	/// <summary>
	/// Badge type ids from the my-page response, read by ShowNotify.
	/// </summary>
	private int[] badgeList;

	public void Initialize(MyPageManager manager, ResMyPage res)
	{
		this.badgeList = res.badgeList;
		this.setMoveScene(this.liveStage, Scene.LiveSelect);
		this.setMoveScene(this.scout, Scene.Map);
		this.SetAction(this.menu, manager.Menu.Show);
		this.setMoveScene(this.gacha, Scene.Gacha);
		this.setMoveScene(this.episode, Scene.EpisodeTop);
		this.setMoveScene(this.unit, Scene.UnitEdit);
		this.setMoveScene(this.produceLesson, Scene.ProduceLesson);
		// The group is initialized even when ingInfo is null, but the mail number is only set up
		// when ingInfo exists.
		this.ingButton.Initialize(res.ingInfo);
		if (res.ingInfo != null)
		{
			this.ingMailNum.Initialize(ImageString.Type.MyPageInformation);
			this.ShowNumber(this.ingMailNum, res.ingInfo.mailNum);
		}
		this.ShowNotify(this.scout, MyPageBadgeType.Scout);
		// The menu button shows its notify mark for either a PlayerInfo or a Friend badge.
		this.ShowNotify(this.menu, MyPageBadgeType.PlayerInfo);
		this.ShowNotify(this.menu, MyPageBadgeType.Friend);
		this.ShowNotify(this.gacha, MyPageBadgeType.Gacha);
		this.ShowNotify(this.episode, MyPageBadgeType.Episode);
		this.SetAction(this.news, delegate
		{
			SingletonMonoBehaviour<WebViewManager>.Instance.Open(WebViewID.News);
		});
		this.SetAction(this.info, delegate
		{
			BasePopUp<NewInformationPopup>.CreateInstance(null, PopUpAlphaType.Light);
		});
		this.setMoveScene(this.present, Scene.Present);
		this.setMoveScene(this.mission, Scene.Mission);
		this.infoNum.Initialize(ImageString.Type.MyPageInformation);
		this.presentNum.Initialize(ImageString.Type.MyPageInformation);
		this.ShowNotify(this.news, MyPageBadgeType.Info);
		this.ShowNumber(this.infoNum, res.informationNum);
		this.ShowNumber(this.presentNum, res.present.presentNum);
		// The full marker shows once the present count reaches the server's MaxPresentNum
		// constant.
		this.presentFull.gameObject.SetActive(res.present.presentNum >= ServerConstKeyExtension.GetValue(ServerConstKey.MaxPresentNum));
		this.ShowNotify(this.mission, MyPageBadgeType.Mission);
	}

	/// <summary>
	/// Every call here leaves param null.
	/// </summary>
	private void setMoveScene(Button target, Scene scene, ISceneLoadParameter param = null)
	{
		this.SetAction(target, delegate
		{
			SingletonMonoBehaviour<SceneManager>.Instance.LoadScene(scene, param);
		});
	}

	public void SetAction(Button target, UnityAction action)
	{
		ButtonExtension.AddTapSE(target);
		target.onClick.AddListener(action);
	}

	public void Reload()
	{
		// Each call below level 10 starts two new pulse coroutines; coroutines already running are
		// not stopped here.
		if (Player.Instance.UserStatus.level < 10)
		{
			this.livePulse.gameObject.SetActive(value: true);
			this.scoutPulse.gameObject.SetActive(value: true);
			this.StartCoroutine(this.pulsateButton(this.livePulse));
			this.StartCoroutine(this.pulsateButton(this.scoutPulse));
		}
	}

	/// <summary>
	/// Over each second, scale grows from 1 toward 2 while alpha falls from 0.7 at 1.5 per unit of
	/// rate, reaching 0 near 0.47 s. For example, at 0.2 s the scale is 1.2 and alpha 0.4. It then
	/// waits one second and repeats for as long as the coroutine runs.
	/// </summary>
	private IEnumerator pulsateButton(Image target)
	{
		while (true)
		{
			float time = 0f;
			while (time < 1f)
			{
				float rate = time / 1f;
				target.transform.localScale = Vector2.one * (1f + 1f * rate);
				target.canvasRenderer.SetAlpha(0.7f - 1.5f * rate);
				yield return null;
				time += Time.deltaTime;
			}
			yield return new WaitForSeconds(1f);
		}
	}

	public void ShowNotify(Button target, MyPageBadgeType type)
	{
		// The mark is only switched on here and never off.
		if (this.badgeList.Any((int i) => i == (int)type))
		{
			// The button needs a direct child named "Notify", or Find returns null and this line
			// throws.
			target.transform.Find("Notify").gameObject.SetActive(value: true);
		}
	}

	private void ShowNumber(ImageString text, long num)
	{
		RectTransform rectTransform = text.transform.parent as RectTransform;
		// A count of zero or less hides the whole badge container.
		rectTransform.gameObject.SetActive(num > 0);
		text.SetText(num);
		// For two or more digits the container is widened by the text width, so 12 widens it and 9
		// does not.
		if (num >= 10)
		{
			rectTransform.AddSizeDeltaX(text.Width);
		}
	}
}
