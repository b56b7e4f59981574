/*
 * Adjusts the my-page layout to the screen's aspect ratio in one InitLayout call. Each hard-coded
 * value in this class goes to ScreenManager.GetFloatFilteredByAspectRatio as the standard value,
 * and the element's current scene value goes as the wide value.
 */
using UnityEngine;
using UnityEngine.UI;

public class MyPageLayoutManager : MonoBehaviour
{
	[SerializeField]
	private GridLayoutGroup mainButtons;
	[SerializeField]
	private GridLayoutGroup subButtons;
	[SerializeField]
	private RectTransform banners;
	[SerializeField]
	private RectTransform carousel;
	[SerializeField]
	private RectTransform characterBalloon;

	private FloatConverterUsingAspect convert;

	/// <summary>
	/// Standard-aspect values. The matching wide values are whatever the scene already holds.
	/// </summary>
	private float mainButtonsPosX = 122.0f;
	private float mainButtonsCellSizeX = 124.0f;

	private float subButtonsPosX = -429f;
	private float subButtonsCellSizeX = 108.0f;
	private float subButtonsSpaceX = 1.0f;

	private float bannerPosX = 278f;
	private float caroucelPosX = -148f;
	private float characterBalloonPosX = 40f;

	private delegate float FloatConverterUsingAspect(float standardVal, float wideVal);

	public void InitLayout()
	{
		convert = ScreenManager.GetFloatFilteredByAspectRatio;

		// Each call reads the current value as the wide one, so a second InitLayout would feed
		// already converted values back in.
		mainButtons.cellSize = new Vector2(convert(this.mainButtonsCellSizeX, mainButtons.cellSize.x), mainButtons.cellSize.y);
		mainButtons.transform.SetLocalPositionX(convert(mainButtonsPosX, mainButtons.transform.localPosition.x));

		subButtons.cellSize = new Vector2(convert(this.subButtonsCellSizeX, subButtons.cellSize.x), subButtons.cellSize.y);
		// Only the x spacing is converted. Multiplying Vector2.right sets the y spacing to 0.
		subButtons.spacing = Vector2.right * convert(this.subButtonsSpaceX, subButtons.spacing.x);
		subButtons.transform.SetLocalPositionX(convert(subButtonsPosX, subButtons.transform.localPosition.x));

		banners.SetLocalPositionX(convert(bannerPosX, banners.localPosition.x));
		carousel.SetLocalPositionX(convert(caroucelPosX, carousel.localPosition.x));
		characterBalloon.SetLocalPositionX(convert(characterBalloonPosX, characterBalloon.localPosition.x));
	}
}
