/*
 * Slide-in carousel for picking one option. After setup it records the picked node and hides
 * itself. Activate slides it in and blocks input until the background fade finishes. The
 * background button closes it.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using uTools;

public class ConditionalGachaManagerBase : MonoBehaviour
{
	private const int CarouselAnimationDistance = 700;

	[SerializeField]
	protected Carousel carousel;

	[SerializeField]
	protected ConditionalGachaCarouselNodeBase nodeBase;

	[SerializeField]
	protected Button decideButton;

	[SerializeField]
	private Button backgroundButton;

	[SerializeField]
	private uTweenAlpha backgroundAlphaTween;

	[SerializeField]
	private uTweenPosition carouselTween;

	public Action<object> OnDecide;

	protected CarouselNode selectedNode;

	protected virtual Vector2 nodePadding => Vector2.zero;

	protected void initialize(CarouselNode[] nodes, int pickupIndex, Action callback)
	{
		InitializeUI();
		initializeCarousel(nodes, pickupIndex, callback);
	}

	public void InitializeUI()
	{
		decideButton.onClick.AddListener(changeSelectedNode);
		decideButton.AddTapSE();
		backgroundButton.onClick.AddListener(Deactivate);
		backgroundAlphaTween.onFinished.AddListener(InputBlocker.Instance.Release);
	}

	protected void initializeCarousel(CarouselNode[] nodes, int pickupIndex, Action callback)
	{
		carousel.Initialize(nodes, pickupIndex, false, Carousel.MoveDir.None);
		// changeSelectedNode also hides the manager, so the manager starts closed before the
		// callback continues the caller's queue.
		StartCoroutine(GameUtility.WaitFrame(delegate
		{
			changeSelectedNode();
			callback();
		}, 1));
	}

	public virtual void Activate()
	{
		InputBlocker.Instance.Block();
		// Restores the last decided node if the carousel was scrolled away from it and then closed
		// without a decision.
		if (selectedNode != carousel.PickupNode)
		{
			carousel.ChangePickup(selectedNode);
		}
		backgroundAlphaTween.Replay(PlayDirection.Forward);
		carouselTween.Replay(PlayDirection.Forward);
		((Component)this).gameObject.SetActive(true);
	}

	public void Deactivate()
	{
		resetTween();
		((Component)this).gameObject.SetActive(false);
	}

	protected void resetTween()
	{
		// Starts the slide 700 units to the right of the target, so a target x of -350 gives a
		// start x of 350.
		carouselTween.from = carouselTween.to + 700f * Vector3.right;
		carousel.transform.SetLocalPositionX(carouselTween.from.x);
		backgroundAlphaTween.ResetValue();
	}

	private void changeSelectedNode()
	{
		selectedNode = carousel.PickupNode;
		RectTransform component = ((Component)selectedNode).GetComponent<RectTransform>();
		// Scaling by Vector2.left negates x and zeroes y. A node at (350, 40) gives a target of
		// (-350, 0) plus padding, which brings that node to x = 0.
		carouselTween.to = Vector2.Scale(component.anchoredPosition, Vector2.left) + nodePadding;
		Deactivate();
	}
}
