/*
 * Dropdown-style button holding one ComboBoxItem, chosen from the ComboTypes whose category
 * contains the given ComboCategory. Setting Item updates and fits the label and raises
 * OnItemChange. OnClick opens a SortPopup that lists the items and sets Item on selection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Donuts;
using UnityEngine;
using UnityEngine.UI;

public class ComboBox : MonoBehaviour
{
    [SerializeField]
	private Button button;

    [SerializeField]
	private Text label;

	private ComboBoxItem item;
	public ComboBoxItem Item
	{
		get
		{
			return item;
		}
		set
		{
			if (item == value)
				return;
			item = value;
			label.text = item.GetText();
			// The label is only ever shrunk horizontally to fit. For example, a width of 200 and a
			// preferred width of 250 gives a scale of 0.8.
			var fitRate = label.rectTransform.rect.width / label.preferredWidth;
			label.transform.SetLocalScaleX(Mathf.Min(1f, fitRate));
			if (OnItemChange != null)
			{
				OnItemChange(item);
			}
		}
	}
	private List<ComboBoxItem> items = new List<ComboBoxItem>();

	public Action<ComboBoxItem> OnItemChange;

	public void Initialize(ComboCategory category, ComboType defaultType)
	{
		button.interactable = !TutorialManager.Instance.InTutorial;
		foreach (ComboType t in Enum.GetValues(typeof(ComboType)))
		{
			if (ComboCategoryExtension.Contains(ComboTypeExtension.GetCategory(t), category))
			{
				items.Add(new ComboBoxItem(t));
			}
		}
		// Falls back to the first item, so at least one ComboType must match the category or
		// items[0] throws.
		Item = items.FirstOrDefault(i => i.Type == defaultType) ?? items[0];
	}

	public void OnClick()
	{
		BasePopUp<SortPopup>.CreateInstance(popup =>
		{
			var manager = popup.GetComponentInChildren<SortPopupManager>();
			manager.OnSelect += selectedItem =>
			{
				Item = selectedItem;
				popup.HideImmediately();
			};
			// The OnSelect handler is added before Initialize so that a selection made during
			// setup is not missed.
			manager.Initialize(item.Type, items);
			popup.ShowImmediately();
		});

		SoundManager.Instance.PlaySE(SE.ButtonTap);
	}


}
