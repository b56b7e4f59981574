/*
 * Shows the first login bonus in the list. Start places a stamp for each day up to today whose
 * coordinate is on the bonus's sheet, and keeps today's stamp tween and reward list. After a
 * fade-in, today's stamp tweens in, followed by the complete animation if the bonus is complete,
 * then the reward popup; the next button skips to the popup until then and starts the fade-out
 * afterwards. After the fade-out, the shown bonus is removed and this scene reloads while any
 * remain, otherwise My Page loads.
 */
using Donuts;
using Donuts.Common;
using System;
using System.Collections.Generic;
using UI;
using UnityEngine;
using UnityEngine.UI;

public class LoginBonusManager : SceneBase
{
	[SerializeField]
	private Image stampBase;

	[SerializeField]
	private Transform stampContainer;

	[SerializeField]
	private Transform particle;

	[SerializeField]
	private SsSprite completeAnimation;

	[SerializeField]
	private GameObject tapToNextBase;

	[SerializeField]
	private GameObject deadlineBase;

	[SerializeField]
	private RawImage tapToNextImage;

	[SerializeField]
	private Text deadlineText;

	[SerializeField]
	private Button nextButton;

	[SerializeField]
	private Image fadeImage;

	private LoginBonusLoadParameter param;

	private List<NetworkModel.LoginBonus> loginBonusList;

	private NetworkModel.LoginBonus loginBonus;

	private List<LoginBonusDetailMaster> detailMasterList;

	private uTools.uTweenScale tween;

	private static float FadeDuration = 1f;

	protected override bool isAnimationScene => true;

	protected override string backgroundByFileName => loginBonus.GetFileName();

	private void Start()
	{
		param = (SingletonMonoBehaviour<SceneManager>.Instance.LoadParameter as LoginBonusLoadParameter);
		loginBonusList = param.LoginBonusList;
		// Requires a LoginBonusLoadParameter with at least one bonus.
		loginBonus = loginBonusList[0];
		// Days run from 1 to loginCount, and each coordinate is looked up by the pair (bonus id,
		// day).
		for (int i = 1; i <= loginBonus.loginCount; i++)
		{
			LoginBonusCoordinateMaster byPK = LoginBonusCoordinateMaster.GetByPK(new long[2]
			{
				loginBonus.loginBonusId,
				i
			});
			// Only coordinates on the same sheet as the bonus master get a stamp.
			if (byPK.SheetId == loginBonus.Master.SheetId)
			{
				Transform transform = UnityEngine.Object.Instantiate(stampBase).transform;
				transform.SetParent(stampContainer);
				transform.SetLocalPosition(byPK.X, byPK.Y);
				// Today's stamp is left for its scale tween to reveal in startAnimation; earlier
				// days appear at once at full scale.
				if (i == loginBonus.loginCount)
				{
					tween = transform.GetComponent<uTools.uTweenScale>();
					particle.SetLocalPosition(byPK.X, byPK.Y);
					// The rewards shown in the popup are those for today's day number.
					detailMasterList = MasterBase<LoginBonusDetailMaster>.FindAll((LoginBonusDetailMaster m) => m.LoginBonusId == loginBonus.loginBonusId && m.BonusDay == i);
				}
				else
				{
					transform.gameObject.SetActive(true);
					transform.localScale = Vector3.one;
				}
			}
		}
		initTask.EnqueueLoadTexture("login_bonus_tap_to_next.png", delegate(Texture2D t)
		{
			tapToNextImage.texture = t;
			tapToNextImage.SetNativeSize();
		});
		deadlineText.text = loginBonus.deadline;
		nextButton.AddTapSE();
		nextButton.onClick.AddListener(skip);
		startTask(delegate
		{
			fadeIn();
		});
	}

	private void fadeIn()
	{
		InputBlocker.Instance.Block();
		// Fades the cover from opaque to clear, then starts today's stamp animation.
		fadeImage.canvasRenderer.FadeAlpha(new CanvasRendererFadeConfig(1f, 0f, FadeDuration, this, startAnimation));
	}

	private void skip()
	{
		// Skipping forces the tween to its end and drops its finished listener and the complete
		// animation's handler, so the popup opens only once.
		tween.enabled = false;
		tween.onFinished.RemoveAllListeners();
		tween.SetCurrentValueToEnd();
		completeAnimation.AnimationFinished = null;
		completeAnimation.gameObject.SetActive(false);
		SoundManager.Instance.StopSE();
		showPopup();
	}

	private void startAnimation()
	{
		InputBlocker.Instance.Release();
		nextButton.interactable = true;
		tween.gameObject.SetActive(true);
		tween.enabled = true;
		tween.onFinished.AddListener(delegate
		{
			if (loginBonus.isComplete)
			{
				playCompleteAnimation();
				SoundManager.Instance.PlaySE(SE.LoginBonusComplete, false, 0f);
			}
			else
			{
				showPopup();
			}
		});
		SoundManager.Instance.PlaySE(SE.LoginBonus, false, 0f);
	}

	private void playCompleteAnimation()
	{
		completeAnimation.AnimationFinished += delegate
		{
			showPopup();
		};
		completeAnimation.Play();
	}

	private void showPopup()
	{
		particle.gameObject.SetActive(true);
		// After this, taps do nothing until the popup closes and adds fadeOut.
		nextButton.onClick.RemoveListener(skip);
		BasePopUp<AchieveRewardPopup>.CreateInstance(delegate(AchieveRewardPopup popup)
		{
			popup.SetData(detailMasterList);
			popup.UpdateTitle(loginBonus.loginBonusName);
			popup.Show();
			popup.OnClose += delegate
			{
				tapToNextBase.SetActive(true);
				deadlineBase.SetActive(!string.IsNullOrEmpty(loginBonus.deadline));
				nextButton.onClick.AddListener(fadeOut);
			};
		}, PopUpAlphaType.Light);
	}

	private void fadeOut()
	{
		particle.gameObject.SetActive(false);
		InputBlocker.Instance.Block();
		fadeImage.canvasRenderer.FadeAlpha(new CanvasRendererFadeConfig(0f, 1f, FadeDuration, this, onFinish));
	}

	private void onFinish()
	{
		InputBlocker.Instance.Release();
		// Removing the shown bonus leaves the next one at index 0 for the reloaded scene, which
		// reads the same list through param.
		loginBonusList.RemoveAt(0);
		nextButton.onClick.RemoveListener(fadeOut);
		// Swaps in goNextScene so later taps still navigate if the load has not happened yet.
		nextButton.onClick.AddListener(goNextScene);
		goNextScene();
	}

	private void goNextScene()
	{
		if (loginBonusList.Count > 0)
		{
			SingletonMonoBehaviour<SceneManager>.Instance.LoadScene(Scene.LoginBonus, param, false, true);
		}
		else
		{
			SingletonMonoBehaviour<SceneManager>.Instance.LoadScene(Scene.MyPage);
		}
	}
}
