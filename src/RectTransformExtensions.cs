/*
 * Extension methods that change single parts of a RectTransform's anchors, size delta and 3D
 * anchored position. These properties return struct copies, so each method reads the value, edits
 * it and assigns it back. The position methods build the new value in one shared static Vector3
 * before assigning it.
 */
using UnityEngine;

public static class RectTransformExtensions
{
	/// <summary>
	/// Scratch value reused by every position method; it is overwritten on each call, so its
	/// contents carry no meaning between calls.
	/// </summary>
	static Vector3 vector3 = new Vector3();

	public static void SetAnchor(this RectTransform rt, TextAnchor anchor, bool changePivot = false) {
		// TextAnchor values run row by row from upper left to lower right, three per row, so the
		// column is i % 3 and the row is i / 3.
		int i = (int)anchor;

		float x = (i % 3) * 0.5f;
		// For example, MiddleRight is 5, which gives x = 2 * 0.5 = 1 and y = 1 - 1 * 0.5 = 0.5.
		float y = 1 - (i / 3) * 0.5f;

		var newValue = new Vector2(x, y);
		rt.anchorMin = newValue;
		// Equal min and max collapse the anchors to one point, so the rect stops stretching with
		// its parent.
		rt.anchorMax = newValue;

		if(changePivot) rt.pivot = newValue;
	}

	public static void SetSizeDeltaX ( this RectTransform rt, float x )
	{
		Vector2 v = rt.sizeDelta;
		v.x = x;
		rt.sizeDelta = v;
	}

	public static void SetSizeDeltaY ( this RectTransform rt, float y )
	{
		Vector2 v = rt.sizeDelta;
		v.y = y;
		rt.sizeDelta = v;
	}

	public static void AddSizeDeltaX ( this RectTransform rt, float x )
	{
		Vector2 v = rt.sizeDelta;
		v.x += x;
		rt.sizeDelta = v;
	}

	public static void AddSizeDeltaY ( this RectTransform rt, float y )
	{
		Vector2 v = rt.sizeDelta;
		v.y += y;
		rt.sizeDelta = v;
	}

	public static void SetAnchoredPosition ( this RectTransform rt, float x, float y, float z )
	{
		vector3.Set ( x, y, z );
		rt.anchoredPosition3D = vector3;
	}

	public static void SetAnchoredPosition ( this RectTransform rt, float x, float y )
	{
		// Keeps the current z so only the 2D position changes.
		vector3.Set ( x, y, rt.anchoredPosition3D.z );
		rt.anchoredPosition3D = vector3;
	}

	public static void SetAnchoredPositionX ( this RectTransform rt, float x )
	{
		vector3.Set ( x, rt.anchoredPosition3D.y, rt.anchoredPosition3D.z );
		rt.anchoredPosition3D = vector3;
	}

	public static void SetAnchoredPositionY ( this RectTransform rt, float y )
	{
		vector3.Set ( rt.anchoredPosition3D.x, y, rt.anchoredPosition3D.z );
		rt.anchoredPosition3D = vector3;
	}

	public static void SetAnchoredPositionZ ( this RectTransform rt, float z )
	{
		vector3.Set ( rt.anchoredPosition3D.x, rt.anchoredPosition3D.y, z );
		rt.anchoredPosition3D = vector3;
	}

	public static void AddAnchoredPosition ( this RectTransform rt, float x, float y, float z )
	{
		vector3.Set ( rt.anchoredPosition3D.x + x, rt.anchoredPosition3D.y + y, rt.anchoredPosition3D.z + z );
		rt.anchoredPosition3D = vector3;
	}

	public static void AddAnchoredPositionX ( this RectTransform rt, float x )
	{
		vector3.Set ( rt.anchoredPosition3D.x + x, rt.anchoredPosition3D.y, rt.anchoredPosition3D.z );
		rt.anchoredPosition3D = vector3;
	}

	public static void AddAnchoredPositionY ( this RectTransform rt, float y )
	{
		vector3.Set ( rt.anchoredPosition3D.x, rt.anchoredPosition3D.y + y, rt.anchoredPosition3D.z );
		rt.anchoredPosition3D = vector3;
	}

	public static void AddAnchoredPositionZ ( this RectTransform rt, float z )
	{
		vector3.Set ( rt.anchoredPosition3D.x, rt.anchoredPosition3D.y, rt.anchoredPosition3D.z + z );
		rt.anchoredPosition3D = vector3;
	}
}
