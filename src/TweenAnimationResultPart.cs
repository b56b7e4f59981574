/*
 * Plays every child FrameTween forward on Show and backward on Hide; Show must run first, because
 * it collects the tweens that Hide uses.
 */
using UnityEngine;

public class TweenAnimationResultPart : MonoBehaviour
{
	public const int AnimeStep = 20;

	private FrameTween[] tweens;

	public void Show()
	{
		base.gameObject.SetActive(true);
		tweens = GetComponentsInChildren<FrameTween>();
		tweens.ForEach(delegate(FrameTween t)
		{
			t.StartTween();
		});
	}

	public void Hide()
	{
		tweens.ForEach(delegate(FrameTween t)
		{
			// Skips tweens destroyed since Show, using Unity's null check.
			if ((Object)t != (Object)null)
			{
				t.StartReverseTween();
			}
		});
	}
}
