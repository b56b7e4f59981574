/*
 * Turns horizontal drags into one-step carousel moves. Drag deltas accumulate in diff, and when
 * the drag ends a total larger than FlickDetect moves the pickup once. DisableDrag makes all three
 * handlers return early until EnableDrag is called.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class UnitScrollReceiver : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
	[SerializeField]
	Carousel carousel;

	public bool IsDragged { get; private set; }
	public bool CanDrag { get; private set; }

	float diff = 0f;

	const int FlickDetect = 5;

	void Awake()
	{
		IsDragged = false;
		CanDrag = true;
	}

	public void OnBeginDrag(PointerEventData eventData)
	{
		if(!CanDrag)
			return;

		IsDragged = true;
	}

	public void OnDrag(PointerEventData eventData)
	{
		if(!CanDrag)
			return;

		diff += eventData.delta.x;
	}

	public void OnEndDrag(PointerEventData eventData)
	{
		if(!CanDrag)
			return;

		diff += eventData.delta.x;

		//ドラッグ or FlickのMax値を設定
		if(Mathf.Abs(diff) > FlickDetect)
		{
			//マイナスの値ならば右に、プラスならば左に移動
			if(diff < 0)
				carousel.MovePickup(Carousel.MoveDir.Right);
			else
				carousel.MovePickup(Carousel.MoveDir.Left);
		}

		// Reset here so the next drag starts counting from zero.
		diff = 0;

		IsDragged = false;
	}

	public void DisableDrag()
	{
		CanDrag = false;
	}

	public void EnableDrag()
	{
		CanDrag = true;
	}
}
