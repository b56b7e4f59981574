/*
 * The enlarged pickup character exposes its two side images and its button. It clears one side
 * image when a carousel move ends, and passes drag events straight to the carousel so dragging it
 * scrolls the carousel.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class LibraryPickupChara : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
	[SerializeField] private RawImage left;
	[SerializeField] private RawImage right;
	[SerializeField] private Button button;
	[SerializeField] private Carousel carousel;

	public RawImage Left { get { return left; } }
	public RawImage Right { get { return right; } }
	public Button Button { get { return button; } }

	public void MoveEnd(Carousel.MoveDir moveDir)
	{
		// A Left move clears the left image; any other direction clears the right one.
		var image = moveDir == Carousel.MoveDir.Left ? left : right;
		image.color = Color.clear;
	}

	#region イベントシステムハンドラ

	public void OnBeginDrag(PointerEventData data)
	{
		carousel.OnBeginDrag(data);
	}
	public void OnDrag(PointerEventData data)
	{
		carousel.OnDrag(data);
	}
	public void OnEndDrag(PointerEventData data)
	{
		carousel.OnEndDrag(data);
	}

	#endregion
}
