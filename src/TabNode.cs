using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One tab of a TabManager: a button with a label image and a frame shown while selected. Tapping
/// it selects it, which raises the delegates added to it.
/// </summary>
public class TabNode : MonoBehaviour
{
	[SerializeField] private Button button;
	[SerializeField] private Image label;
	[SerializeField] private GameObject selectedFrame;

	private Action onSelect;
	private TabManager manager;

	public bool IsSelected { get; private set; }

	public void Initialize(TabManager manager)
	{
		this.manager = manager;
		button.AddTapSE();
		button.onClick.AddListener(() => Select());
	}

	public void AddDelegate(Action action)
	{
		onSelect += action;
	}

	public void SetLabel(Sprite sprite)
	{
		label.sprite = sprite;
	}

	public void Show()
	{
		gameObject.SetActive(true);
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}

	/// <summary>
	/// Selecting the tab that is already selected does nothing unless isForce is set.
	/// </summary>
	public void Select(bool isForce = false)
	{
		if (IsSelected && !isForce)
		{
			return;
		}
		manager.OnSelect(this);
		if (onSelect != null)
		{
			onSelect();
		}
	}

	public void SetSelected(bool isSelected)
	{
		IsSelected = isSelected;
		selectedFrame.SetActive(isSelected);
		// The selected tab takes no taps.
		button.interactable = !isSelected;
	}
}
