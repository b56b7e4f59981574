/*
 * Base for tappable buttons: Awake fetches the Button on its GameObject, so IsEnabled, Enable and
 * Disable need Awake to have run. OnClick plays the tap sound and then Invoke raises ButtonTapped;
 * Invoke alone raises it silently, and ClearCallback drops every handler.
 */
using UnityEngine;
using UnityEngine.UI;

public abstract class UnitButton : MonoBehaviour
{
	protected Button button;

	protected SE tapSe = SE.ButtonTap;

	public event System.Action ButtonTapped;

	public bool IsEnabled
	{
		get
		{
			return button.interactable;
		}
		set
		{
			button.interactable = value;
		}
	}

	protected virtual void Awake()
	{
		button = gameObject.GetComponent<Button>();
	}

	public void Show()
	{
		gameObject.SetActive(true);
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}

	public void Enable()
	{
		button.interactable = true;
	}

	public void Disable()
	{
		button.interactable = false;
	}

	public void OnClick()
	{
		SoundManager.Instance.PlaySE(tapSe);

		Invoke();
	}

	public void Invoke()
	{
		if (ButtonTapped != null)
		{
			ButtonTapped();
		}
	}

	public void ClearCallback()
	{
		ButtonTapped = null;
	}
}
