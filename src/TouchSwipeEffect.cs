using Donuts.Common;
using UnityEngine;

/// <summary>
/// Effect under the finger: a tap effect where the screen is touched and a trail that follows a
/// held touch. Scenes turn it off with Hide and back on with Show.
/// </summary>
public class TouchSwipeEffect : SingletonMonoBehaviour<TouchSwipeEffect>
{
	[SerializeField] private GameObject tapEffect;
	[SerializeField] private GameObject swipeEffect;
	[SerializeField] private float tapEffectLifetime = 0.5f;

	public bool IsShowing { get; private set; }

	public void Show()
	{
		IsShowing = true;
	}

	public void Hide()
	{
		IsShowing = false;
		if (swipeEffect != null)
		{
			swipeEffect.SetActive(false);
		}
	}

	void Update()
	{
		if (!IsShowing)
		{
			return;
		}

		var position = toWorld(Input.mousePosition);
		if (Input.GetMouseButtonDown(0) && tapEffect != null)
		{
			var effect = Instantiate(tapEffect);
			effect.transform.SetParent(transform, false);
			effect.transform.position = position;
			effect.SetActive(true);
			StartCoroutine(GameUtility.WaitSeconds(() => Destroy(effect), tapEffectLifetime));
		}

		if (swipeEffect != null)
		{
			bool isHeld = Input.GetMouseButton(0);
			swipeEffect.SetActive(isHeld);
			if (isHeld)
			{
				swipeEffect.transform.position = position;
			}
		}
	}

	static Vector3 toWorld(Vector3 screenPosition)
	{
		var camera = Camera.main;
		if (camera == null)
		{
			return screenPosition;
		}
		var world = camera.ScreenToWorldPoint(screenPosition);
		world.z = 0f;
		return world;
	}
}
