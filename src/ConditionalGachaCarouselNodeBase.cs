/*
 * Carousel node that shows a loaded texture and is enlarged while it is the picked node.
 */
using Donuts.Common;
using UnityEngine;
using UnityEngine.UI;

public class ConditionalGachaCarouselNodeBase : CarouselNode
{
	private const float ScalingRate = 1.1f;

	[SerializeField]
	private RawImage image;

	[SerializeField]
	private LayoutElement layoutElement;

	protected bool isPickuped;

	public void Initialize(string fileName)
	{
		SingletonMonoBehaviour<ResourceManager>.Instance.LoadTexture(fileName, delegate(Texture2D t)
		{
			image.texture = t;
		}, 1f);
		gameObject.SetActive(true);
	}

	public override void Pickup()
	{
		// Pickup scales by 1.1 and RemovePickup divides by 1.1, so a width of 200 becomes 220 and
		// then returns to 200. The two calls must alternate, or the size drifts.
		layoutElement.minWidth *= 1.1f;
		layoutElement.minHeight *= 1.1f;
		isPickuped = true;
		base.Pickup();
	}

	public override void RemovePickup()
	{
		layoutElement.minWidth /= 1.1f;
		layoutElement.minHeight /= 1.1f;
		isPickuped = false;
		base.RemovePickup();
	}
}
