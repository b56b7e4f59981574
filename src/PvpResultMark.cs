/*
 * Sets the win or lose image and, on a win, turns on two effect images; a draw leaves everything
 * as it was.
 */
using Donuts;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// pvp勝敗演出用コンポーネント
/// </summary>
public class PvpResultMark : MonoBehaviour {
	
	[SerializeField]
	private Image main;

	/// <summary>
	/// 勝ち画像
	/// </summary>
	[SerializeField]
	private Sprite win;

	/// <summary>
	/// 負け画像
	/// </summary>
	[SerializeField]
	private Sprite lose;

	/// <summary>
	/// 効果
	/// </summary>
	[SerializeField]
	private Image[] effects;

	public void SetData (MatchResult result)
	{
		if (result == MatchResult.Draw) return;
		var r = result == MatchResult.Win ? win : lose;
		main.sprite = r;
		main.SetNativeSize();
		// After SetNativeSize the image is raised by half its height, e.g. by 100 for a sprite 200
		// tall.
		main.transform.AddPositionY(r.rect.height / 2f);

		if (result == MatchResult.Win) {
			// A win needs at least two entries in effects.
			effects[0].enabled = true;
			effects[1].enabled = true;
		}
	}
}
