/*
 * Fades a raw image's alpha over half a second while blocking input, then calls back. WhiteIn
 * hides the object once faded out.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class LiveStageFade : MonoBehaviour {
	const float Time = 0.5f;
	[SerializeField] RawImage image;

	public void WhiteOut(Action onFinish)
	{
		fade(0f, 1f, onFinish);
	}

	public void WhiteIn(Action onFinish)
	{
		fade(1, 0, () => { onFinish(); gameObject.SetActive(false); });
	}

	void fade(float from, float to, Action onFinish)
	{
		gameObject.SetActive(true);
		image.canvasRenderer.SetAlpha(from);
		image.CrossFadeAlpha(to, Time, false);

		InputBlocker.Instance.Block();

		// Input is released just before the callback, so the callback can start new input-blocking
		// work.
		StartCoroutine(GameUtility.WaitSeconds(() =>
		{
			InputBlocker.Instance.Release();
			onFinish();
		}, Time));
	}
}
