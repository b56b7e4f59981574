/*
 * Lays out sort options in a popup: Initialize routes each item to the top, left or main list by
 * category, clones the template button for it and marks the currently selected type, then tunes
 * grid padding, spacing and popup height. Tapping an option raises OnSelect with its item.
 */
using Donuts.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class SortPopupManager : MonoBehaviour {
	private const int HasLeftPaddingLeft = 253;
	private const int HasLeftPaddingTop = -25;
	private const int HasLeftSpacingX = 11;
	private const int OrderSpacingY = 10;
	private const int BackgroundImageHeight = 130;

	[SerializeField]
	private Transform topList;
	[SerializeField]
	private Transform leftList;
	[SerializeField]
	private GridLayoutGroup mainList;
	[SerializeField]
	private Button nodeBase;
	[SerializeField]
	private Sprite selectedSprite;
	[SerializeField]
	private Transform[] separators;
	private ComboType selectedType;
	public event Action<ComboBoxItem> OnSelect;


	public void Initialize(ComboType selectedType, List<ComboBoxItem> items) {
		this.selectedType = selectedType;
		var hasLeft = false;
		var hasSeparator = false;
		foreach (var item in items) {
			if (item.Category.Contains(ComboCategory.Top)) {
				addItem(topList, item);
			} else if (item.Category.Contains(ComboCategory.UpperRarity)) {
				addItem(leftList, item);
				hasLeft = true;
			} else if (hasLeft && item.Category.Contains(ComboCategory.Rarity)) {
				addItem(leftList, item);
			} else {
				// With no left list, the separators are moved into the main grid and later count
				// toward its height.
				if (!hasLeft) {
					separators.ForEach(s => s.SetParent(mainList.transform));
					hasSeparator = true;
				}
				addItem(mainList.transform, item);
			}
		}

		if (hasLeft) {
			leftList.gameObject.SetActive(true);
			// A left column shifts the main grid right and up and changes its horizontal spacing.
			mainList.padding.left = HasLeftPaddingLeft;
			mainList.padding.top = HasLeftPaddingTop;
			mainList.spacing = new Vector2(HasLeftSpacingX, mainList.spacing.y);
		}

		if (items.Any(i => i.Category.Contains(ComboCategory.Order) || i.Category.Contains(ComboCategory.CharacterOrder) || i.Category.Contains(ComboCategory.OrnamentOrder))) {
			// Order categories fill the grid row by row, with vertical spacing set to
			// OrderSpacingY.
			mainList.startAxis = GridLayoutGroup.Axis.Horizontal;
			mainList.spacing = new Vector2(mainList.spacing.x, OrderSpacingY);
		}

		if (!hasLeft) {
			var mainListCount = !hasSeparator ? items.Count : items.Count + separators.Length;
			adjustPopupHeight(mainListCount);
		}
	}

	private void addItem(Transform parent, ComboBoxItem item) {
		var instantiateNodeBase = Instantiate(nodeBase);
		instantiateNodeBase.gameObject.SetActive(true);
		instantiateNodeBase.onClick.AddListener(() => OnSelect(item));
		instantiateNodeBase.GetComponentInChildren<Text>().text = item.GetText();
		instantiateNodeBase.transform.SetParent(parent);
		if (item.Type == selectedType) {
			instantiateNodeBase.image.sprite = selectedSprite;
		}
	}

	private void adjustPopupHeight(int itemCount) {
		float cellSizeWithSpacing = mainList.cellSize.y + mainList.spacing.y;
		// For example, cells 60 high with spacing 10, a constraint count of three and 10 entries
		// give four rows, or 280, plus 130 is 410; the popup only ever shrinks to this height.
		float mainListHeight = cellSizeWithSpacing * Mathf.Ceil((float)itemCount / mainList.constraintCount);
		float popupHeight = mainListHeight + BackgroundImageHeight;
		RectTransform rectTransform = GetComponent<RectTransform>();
		if (popupHeight < rectTransform.rect.height) {
			rectTransform.SetSizeDeltaY(popupHeight);
		}
	}
}
