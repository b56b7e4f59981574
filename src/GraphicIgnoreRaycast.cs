/*
 * A raycast filter that rejects every location, so UI raycasts pass through this object's
 * graphics.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// RaycastのためのRaycastDelegate
/// </summary>
public class GraphicIgnoreRaycast : MonoBehaviour, ICanvasRaycastFilter
{
	public bool IsRaycastLocationValid(Vector2 screenPoint, Camera eventCamera)
	{
		return false;
	}
}
