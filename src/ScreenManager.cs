/*
 * Tracks the screen size with the longer side as Width, and derives an aspect-based reference
 * resolution between 960x640 and 1136x640. Width and Height start from the device screen and
 * change only through SetResolution, which also resizes the real screen. AspectRatio, NeedMask and
 * the interpolation helpers read those current values.
 */
using Donuts;
using UnityEngine;

/// <summary>
/// Screen管理
/// </summary>
public static class ScreenManager
{
	/// <summary>
	/// 16:9 (1136/640) and 3:2 (960/640), the two ends of the supported aspect range.
	/// </summary>
	public const float MaxAspectRatio = 1.7777778f; 
	public const float MinAspectRatio = 1.5f;

	/// <summary>
	/// Upper bound on the downscale factor applied by SetLowResolution.
	/// </summary>
	public const float RowResolutionRate = 0.9f;

	public static readonly Vector2 MaxResolution = new Vector2(1136, 640);
	public static readonly Vector2 MinResolution = new Vector2(960, 640);

	/// <summary>
	/// 横幅
	/// </summary>
	public static int Width { get; private set; }

	/// <summary>
	/// 縦の長さ
	/// </summary>
	public static int Height { get; private set; }
	
	/// <summary>
	/// グラフィック系の基準になる解像度(16:9に収まるようにクランプされるサイズ)
	/// </summary>
	public static Vector2 CurrentResolution { get; private set; }
	
	private static readonly int defaultWidth;
	private static readonly int defaultHeight;
	
	static ScreenManager()
	{
		// Longer and shorter sides are taken regardless of orientation, so a portrait 640x1136
		// still gives Width 1136.
		Width = defaultWidth = Mathf.Max(Screen.width, Screen.height);
		Height = defaultHeight = Mathf.Min(Screen.width, Screen.height);
		
		// At aspect 1.6 the rate is about 0.36, so the width is about 960 + 0.36 × 176 ≈ 1023;
		// InverseLerp clamps the rate, so the result stays within 960..1136.
		var currentRowResolutionWidth =
			GetFloatFilteredByAspectRatio(MinResolution.x, MaxResolution.x);
		
		CurrentResolution = new Vector2(currentRowResolutionWidth, MinResolution.y);
	}
	
	/// <summary>
	/// アスペクト比
	/// </summary>
	public static float AspectRatio
	{
		get
		{
			return (float) Width / Height;
		}
	}

	/// <summary>
	/// 見切れバグ対策
	/// ブラックバーを表示すべきかどうか
	/// </summary>
	/// <returns></returns>
	public static bool NeedMask()
	{
		// True outside 1.5..1.7778, e.g. for a 2:1 screen.
		return (AspectRatio < MinAspectRatio || AspectRatio > MaxAspectRatio);
	}

	public static float GetFloatFilteredByAspectRatio(float minValue, float maxValue)
	{
		var rate = Mathf.InverseLerp(MinAspectRatio, MaxAspectRatio, AspectRatio);
		return Mathf.LerpUnclamped(minValue, maxValue, rate);
	}

	public static float GetSsPositionX()
	{
		var aspectClamped = Mathf.Clamp(AspectRatio, MinAspectRatio, MaxAspectRatio);
		// 0 at 16:9 or wider; at 3:2 it is (1.5 − 1.7778) × 320 ≈ −89.
		return (aspectClamped - MaxAspectRatio) * MaxResolution.y / 2.0f;
	}

	/// <summary>
	/// 解像度を下げる
	/// </summary>
	public static void SetLowResolution()
	{
		// 1136 x 640の縦幅よりも解像度を落とさないように
		SetResolution(Mathf.Min(RowResolutionRate, MaxResolution.x / defaultWidth));
	}
	
	/// <summary>
	/// 解像度を設定する
	/// </summary>
	/// <param name="screenRate"></param>
	public static void SetResolution(float screenRate)
	{
		// Truncated by the int cast, e.g. 1125 × 0.9 = 1012.5 becomes 1012.
		Width = (int)(defaultWidth * screenRate);
		Height = (int)(defaultHeight * screenRate);

		Screen.SetResolution(Width, Height, true);
	}
}
