/*
 * A bit-flag subset test, and save keys built from the loading scene, "Card", the category, a type
 * name and an optional suffix.
 */
using UnityEngine;

public static class SortFilterCategoryExtension
{
	public static string SaveKeyAppendString { get; set; }

	public static bool Contains(this SortFilterCategory self, SortFilterCategory c)
	{
		// True only when self has every bit of c, so an argument of zero always matches.
		return (self & c) == c;
	}

	public static string GetSaveKey(this SortFilterCategory self, string type)
	{
		return SceneManager.Instance.LoadingScene + "Card" + self + type + SaveKeyAppendString;
	}
}
