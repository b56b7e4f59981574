/*
 * Loads one banner texture per weekday, greys every banner except the current day's, and makes
 * today's banner button open the popup.
 */
using Donuts;
using UI;
using UnityEngine;
using UnityEngine.UI;

public class MapDailyInfomation : MonoBehaviour
{
	private const string bannerFileName = "scout_daily_banner_{0:D2}.png";

	[SerializeField]
	private MenuBase popup;

	[SerializeField]
	private HighlightButton todayBanner;

	[SerializeField]
	[Header("1: Monday ~ 7: Sunday")]
	private RawImage[] banners;

	public void Initialize(TaskQueue task, long currentDayOfWeek)
	{
		base.gameObject.SetActive(true);
		// The file name uses the index as two digits; for example, i = 3 loads
		// "scout_daily_banner_03.png". The loop starts at 1, so banners[0] gets no texture here.
		for (int i = 1; i < banners.Length; i++)
		{
			// j copies i so each callback uses its own index.
			int j = i;
			task.EnqueueLoadTexture(string.Format(bannerFileName, i), delegate(Texture2D t)
			{
				banners[j].texture = t;
				banners[j].color = Color.gray;
				if (currentDayOfWeek == j)
				{
					banners[j].color = Color.white;
					todayBanner.image.sprite = t.ToSprite(null);
					todayBanner.AddTapSE();
					todayBanner.onClick.AddListener(delegate
					{
						popup.Show();
					});
				}
			});
		}
	}
}
