/*
 * Base for result screens. Each instance reads the scene's load parameter, and only an instance
 * whose serialized draw type matches initializes, while the others disable themselves. It also
 * wires the repurchase button to the next gacha in the response.
 */
using Donuts.Common;
using UnityEngine;
using UnityEngine.UI;
using uTools;

public class GachaResultManagerBase : GachaManager
{
	[SerializeField]
	private GachaExecType execType;

	[SerializeField]
	protected Text sceneTitleText;

	[SerializeField]
	protected ScrollRect scrollRect;

	[SerializeField]
	protected uTweenAlpha scrollBarTween;

	[SerializeField]
	protected GameObject arrowContainer;

	[SerializeField]
	protected GameObject arrowLeft;

	[SerializeField]
	protected GameObject arrowRight;

	[SerializeField]
	protected MenuBase repurchasePopup;

	[SerializeField]
	private Button repurchaseButton;

	protected GachaResultLoadParameter p;

	private void Start()
	{
		p = (GachaResultLoadParameter)SingletonMonoBehaviour<SceneManager>.Instance.LoadParameter;
		Ticker.IsEnabled = true;
		if (execType == p.ExecType)
		{
			initialize();
		}
		else
		{
			enabled = false;
		}
	}

	protected virtual void initialize()
	{
	}

	protected void setupRepurchaseButton()
	{
		// Without a next gacha, the button is shown but cannot be pressed.
		bool hasNextGacha = p.Res.gacha != null;
		initTask.EnqueueLoadTexture("gacha_menu_result.png", delegate(Texture2D t)
		{
			repurchaseButton.image.sprite = t.ToSprite();
			repurchaseButton.interactable = hasNextGacha;
			repurchaseButton.AddTapSE();
			repurchaseButton.onClick.AddListener(delegate
			{
				Activate(menu.SelectedNode);
				repurchasePopup.Show();
			});
		});
		if (hasNextGacha)
		{
			initialize(p.Res.gacha, 0);
			repurchasePopup.OnHide += delegate
			{
				menu.SelectedNode.SetActive(false);
			};
			initTask.Enqueue(delegate
			{
				// The selected menu node is hidden at startup and again whenever the repurchase
				// popup closes. The button's handler activates it before showing the popup.
				menu.SelectedNode.SetActive(false);
				initTask.Next();
			});
		}
	}

	public void OnScroll(Vector2 data)
	{
		scrollBarTween.Replay(PlayDirection.Forward);
	}

	public void OnSliderValueChanged(float value)
	{
		// A value of 0 shows only the right arrow, a value of 1 shows only the left arrow, and
		// anything between shows both.
		arrowLeft.SetActive(value > 0f);
		arrowRight.SetActive(value < 1f);
	}
}
