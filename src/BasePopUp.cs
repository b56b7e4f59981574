/*
 * Shared base for popups built from two prefabs. CreateInstance blocks input, loads the common
 * canvas and attaches the derived T component. It then loads the content prefab named from T's
 * name up to "Popup", and calls initialize and the callback. Show slides the content in with a
 * background fade and releases the input block when the tween completes. Hide blocks input again,
 * slides the content down and ends in HideImmediately, which raises OnClose once and destroys the
 * canvas unless destroyOnHide was cleared. Subclasses wire their buttons through the protected
 * helpers, which find children under the content object.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using Donuts;
using System.Linq;
using Donuts.Common;

/// ポップアップの基礎クラス
public abstract class BasePopUp<T> : MonoBehaviour where T : BasePopUp<T>
{
	private const float FadeTime = 0.3f;
	private const float FadeAlphaLight = 0.2f;
	private const float FadeAlphaDark = 0.5f;
	private const float HideY = -640;
	public event Action OnClose;
	public event Action OnShow;

	protected UnityEngine.UI.Image backgroundImage;
	protected UnityEngine.UI.Button backgroundButton;
	protected GameObject main;
	protected PopUpAlphaType alphaType;
	bool isHiding;
	/// <summary>
	/// Target background alpha: 0.2 for Light, 0.5 for any other type.
	/// </summary>
	float FadeAlpha => alphaType == PopUpAlphaType.Light ? FadeAlphaLight : FadeAlphaDark;
	protected bool destroyOnHide = true;

	/// キャンバス作成
	public static void CreateInstance(Action<T> callback = null, PopUpAlphaType alphaType = PopUpAlphaType.Light)
	{
		InputBlocker.Instance.Block();
		SingletonMonoBehaviour<ResourceManager>.Instance.InstantiatePrefab("Popup/Base", top =>
		{
			top.name = "PopupCanvas";
			var script = top.AddComponent<T>();
			var bg = top.transform.Find("Background");
			script.backgroundImage = bg.GetComponent<Image>();
			script.backgroundButton = bg.GetComponent<Button>();
			script.backgroundButton.AddCancelSE();
			script.backgroundButton.gameObject.SetActive(false);
			script.alphaType = alphaType;
			// The block taken above is released only when the show tween completes, unless
			// releaseShowBlock removes this handler.
			script.OnShow += InputBlocker.Instance.Release;

			var name = typeof(T).Name;
			// The type name must contain "Popup" in this casing. For example, AreaListPopup loads
			// "Popup/AreaList". Without it, IndexOf returns -1 and Substring throws.
			var rep = name.Substring(0, name.IndexOf("Popup"));
			SingletonMonoBehaviour<ResourceManager>.Instance.InstantiatePrefab("Popup/" + rep, obj =>
			{
				obj.name = name;
				obj.transform.SetParent(top.transform);
				script.main = obj;
				script.initialize();
				if(callback != null)callback(script);
			});
		});
	}

	protected virtual void initialize(){}

	/// 座標指定
	public virtual void Show(float x, float y, float z)
	{
		iTween.MoveTo(main, iTween.Hash(
			"position", new Vector3(x, y, z),
			"time", FadeTime,
			"easetype", iTween.EaseType.easeOutBack,
			"oncomplete", "onShowed",
			"oncompletetarget", gameObject,
			"ignoretimescale", true));
		fade(0, FadeAlpha);
		backgroundButton.gameObject.SetActive(true);
		// Tapping the dimmed background starts the animated hide.
		backgroundButton.onClick.AddListener(Hide);
	}

	public virtual void Show()
	{
		Show(0, 0, 0);
	}

	public void ShowImmediately(bool isHideImmediately = true)
	{
		onShowed();
		main.transform.position = Vector3.zero;
		backgroundButton.gameObject.SetActive(true);
		// Sets the final alpha directly instead of tweening it.
		fadeUpdate(FadeAlpha);
		if(isHideImmediately)
		{
			backgroundButton.onClick.AddListener(HideImmediately);
		}
		else
		{
			backgroundButton.onClick.AddListener(Hide);
		}
	}

	void onShowed()
	{
		if(OnShow != null)
		{
			OnShow();
		}
	}

	public void Hide()
	{
		InputBlocker.Instance.Block();
		isHiding = true;
		// Each hide adds a handler that releases the block taken above and clears isHiding.
		// HideImmediately then clears all OnClose handlers, so every subscriber fires once.
		OnClose += () =>
		{
			InputBlocker.Instance.Release();
			isHiding = false;
		};
		iTween.MoveTo(main, iTween.Hash(
			"position", new Vector3(0, HideY, 0),
			"time", FadeTime,
			"easetype", iTween.EaseType.easeInBack,
			"oncomplete", "HideImmediately",
			"oncompletetarget", gameObject,
			"ignoretimescale", true));
		fade(FadeAlpha, 0);
		backgroundButton.onClick.RemoveListener(Hide);
		backgroundButton.onClick.RemoveListener(HideImmediately);
	}

	public void HideImmediately()
	{
		backgroundButton.gameObject.SetActive(false);
		if(OnClose != null)
		{
			OnClose();
			OnClose = null;
		}
		if(destroyOnHide){
			Destroy(gameObject);
		}
	}

	void fade(float from, float to)
	{
		iTween.ValueTo(gameObject, iTween.Hash(
			"time", FadeTime,
			"from", from,
			"to", to,
			"onupdate", "fadeUpdate",
			"ignoretimescale", true));
	}

	void fadeUpdate(float v)
	{
		var color = backgroundImage.color;
		color.a = v;
		backgroundImage.color = color;
	}

	protected Script getChild<Script>(string name) where Script : Component
	{
		return main.transform.Find(name).GetComponent<Script>();
	}

	/// 右上の×ボタン
	protected void setCloseButton(bool isHideImmediately = false)
	{
		var button = getChild<Button>("CloseButton");
		if(isHideImmediately)
		{
			button.onClick.AddListener(HideImmediately);
		}
		else
		{
			button.onClick.AddListener(Hide);
		}
		button.AddCancelSE();
	}

	/// OKボタン
	protected Button setOKButton()
	{
		var button = getChild<Button>("OK");
		button.AddTapSE();
		return button;
	}

	/// セトリ画面の×ボタン
	protected void setLiveStageCloseButton()
	{
		var button = getChild<Button>("Close");
		button.onClick.AddListener(Hide);
		button.AddCancelSE();
	}

	/// 複数ポップアップ表示用
	protected void setUnderAdvOrder()
	{
		var canvas = GetComponent<Canvas>();
		canvas.sortingOrder = 1499;
	}

	/// 画面左上の戻るボタン
	protected void setBackButton()
	{
		var returner = GameObject.Find("NewReturner").GetComponent<NewReturner>();
		var back = main.transform.FindChild("Back").GetComponent<HighlightButton>();
		back.transform.position = returner.BackButtonPosition;
		back.AddCancelSE();
		back.onClick.AddListener(HideImmediately);
		back.gameObject.SetActive(Donuts.Common.SingletonBase<TutorialManager>.Instance.InTutorial == false);
	}

	/// 画面を暗転させるタイプ用
	protected void releaseShowBlock()
	{
		// Removes the deferred release added in CreateInstance and releases at once, so input is
		// not held during the show tween.
		OnShow -= InputBlocker.Instance.Release;
		InputBlocker.Instance.Release();
	}

	void OnDestroy()
	{
		// If the object is destroyed mid-hide, pending OnClose handlers still run, so the input
		// block taken by Hide is released.
		if(isHiding && OnClose != null)
		{
			OnClose();
			OnClose = null;
		}
	}
}
