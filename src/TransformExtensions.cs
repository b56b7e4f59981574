/*
 * Extension helpers that change one component of a Transform's world position, local position,
 * local scale or Euler angles. Each reads the vector, changes one component and assigns the whole
 * vector back, because these properties return Vector3 copies whose components cannot be set
 * directly.
 */
using UnityEngine;

/// <summary>
/// Sets or moves one part of a transform's position, scale or rotation, leaving the other parts as they are.
/// </summary>
public static class TransformExtensions
{
	/// <summary>
	/// These are world-space setters. On a child object, Unity recomputes localPosition from the
	/// new world position, so the local values change according to the parent's transform.
	/// </summary>
	public static void SetPositionX(this Transform t, float x) { var p = t.position; p.x = x; t.position = p; }
	public static void SetPositionY(this Transform t, float y) { var p = t.position; p.y = y; t.position = p; }
	public static void AddPositionX(this Transform t, float x) { var p = t.position; p.x += x; t.position = p; }
	public static void AddPositionY(this Transform t, float y) { var p = t.position; p.y += y; t.position = p; }
	public static void AddPositionZ(this Transform t, float z) { var p = t.position; p.z += z; t.position = p; }

	/// <summary> Sets x and y; z stays. </summary>
	public static void SetLocalPosition(this Transform t, float x, float y) { t.localPosition = new Vector3(x, y, t.localPosition.z); }
	public static void SetLocalPositionX(this Transform t, float x) { var p = t.localPosition; p.x = x; t.localPosition = p; }
	public static void SetLocalPositionY(this Transform t, float y) { var p = t.localPosition; p.y = y; t.localPosition = p; }
	public static void SetLocalPositionZ(this Transform t, float z) { var p = t.localPosition; p.z = z; t.localPosition = p; }
	/// <summary>
	/// += reads localPosition once, adds the offset and assigns the sum, just as the per-axis
	/// helpers do.
	/// </summary>
	public static void AddLocalPosition(this Transform t, float x, float y, float z) { t.localPosition += new Vector3(x, y, z); }
	public static void AddLocalPositionX(this Transform t, float x) { var p = t.localPosition; p.x += x; t.localPosition = p; }
	public static void AddLocalPositionY(this Transform t, float y) { var p = t.localPosition; p.y += y; t.localPosition = p; }

	/// <summary> The same scale on all three axes. </summary>
	public static void SetLocalScale(this Transform t, float scale) { t.localScale = new Vector3(scale, scale, scale); }
	public static void SetLocalScale(this Transform t, float x, float y, float z) { t.localScale = new Vector3(x, y, z); }
	public static void SetLocalScaleX(this Transform t, float x) { var s = t.localScale; s.x = x; t.localScale = s; }
	public static void SetLocalScaleY(this Transform t, float y) { var s = t.localScale; s.y = y; t.localScale = s; }
	/// <summary>
	/// Adds to each scale axis. Adding -1 to a scale of 1 gives 0, which flattens the object on
	/// that axis.
	/// </summary>
	public static void AddLocalScale(this Transform t, float x, float y, float z) { t.localScale += new Vector3(x, y, z); }

	/// <summary>
	/// eulerAngles is read back from the stored rotation, so the untouched axes come out in the 0
	/// to 360 range (an x set to -10 earlier reads as 350). They may also come back as a different
	/// but equivalent set of angles.
	/// </summary>
	public static void SetEulerAnglesY(this Transform t, float y) { var e = t.eulerAngles; e.y = y; t.eulerAngles = e; }
	public static void SetEulerAnglesZ(this Transform t, float z) { var e = t.eulerAngles; e.z = z; t.eulerAngles = e; }
	/// <summary>
	/// No wrapping is done: adding 30 to a z of 350 writes 380, which gives the same rotation as
	/// 20.
	/// </summary>
	public static void AddEulerAnglesZ(this Transform t, float z) { var e = t.eulerAngles; e.z += z; t.eulerAngles = e; }
}
