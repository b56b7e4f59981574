/*
 * Check-style toggle that does not flip itself on tap: it passes the inverted state to the
 * callback, and its look changes only when SetEnable is called.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class FilterToggleButton : MonoBehaviour
{
    [SerializeField]
	private Button button;

    [SerializeField]
	private Sprite activeSprite;

    [SerializeField]
	private Sprite deactiveSprite;

    [SerializeField]
	private GameObject checkMark;

	private bool isCheck;

	public void Initialize(Action<bool> callback)
	{
		gameObject.SetActive(true);

		button.AddTapSE();
		// Reads isCheck at tap time, so the value passed is based on the last SetEnable call.
		button.onClick.AddListener(() => callback(!isCheck));
	}

	public void SetEnable(bool isCheck)
	{
		this.isCheck = isCheck;
		button.image.sprite = isCheck ? activeSprite : deactiveSprite;
		checkMark.SetActive(isCheck);
	}
}
