/*
 * Scroll rect that plays a flick sound when a drag ends with enough horizontal speed.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class CardListScrollRect : ListScrollRect
{
	private const int FlickDetect = 5;

	/// <summary>
	/// Holds only the horizontal delta of the latest drag frame, not the total distance dragged.
	/// </summary>
	private float diff;

	public override void OnDrag(PointerEventData eventData)
	{
		diff = Mathf.Abs(eventData.delta.x);
		base.OnDrag(eventData);
	}

	public override void OnEndDrag(PointerEventData eventData)
	{
		base.OnEndDrag(eventData);

		// flick
		if (diff > FlickDetect)
		{
			SoundManager.Instance.PlaySE(SE.Flick, false, 0f);
		}
	}
}
