/*
 * Draws a 79-band spectrum display from the sound manager's analyzer. Start clones the template
 * image into each band, spreading them outward from the center. Update sets each bar's height from
 * its level every frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class LiveBattleSpectrum : MonoBehaviour
{
	/// <summary> バンド数 </summary>
	private const int BandWidth = 79;

	/// <summary> 画像の高さ </summary>
	private const int Height = 250;

	/// <summary> 間隔 </summary>
	private const float IntervalX = 7.5f;

	[SerializeField] private Image baseImage;

	/// <summary> 演奏側 </summary>
	[SerializeField] private LiveBattlePlayer player;
	
	/// <summary> スペアナの解析オブジェクト </summary>
	private CriAtomExPlayerOutputAnalyzer analyzer;

	/// <summary> バンド情報 </summary>
	private float[] data;
	
	/// <summary> 表示オブジェクト配列 </summary>
	private RectTransform[] objects = new RectTransform[BandWidth];

	/// <summary> 画像配列 </summary>
	private Image[] images = new Image[BandWidth];

	private void Start()
	{
		analyzer = SoundManager.Instance.CreateSpectrumAnalyzer(BandWidth);

		for (int i = 0; i < BandWidth; i++)
		{
			// Even bands go right and odd bands go left, alternating outward: i=0 gives 0, i=1
			// gives -15, i=2 gives 15 and i=3 gives -30.
			float x = i % 2 != 0 ? -i - 1 : i;
			x *= IntervalX;
	
			// 作って動かして画像を設定して
			Image image = Instantiate(baseImage);
			images[i] = image;
			objects[i] = image.GetComponent<RectTransform>();
			objects[i].SetParent(transform);
			objects[i].localPosition = new Vector2(x, 0);
		}
		// Only the clones remain, so SetImage must be called after Start.
		Destroy(baseImage.gameObject);
	}

	private void Update()
	{
		if (analyzer == null)
		{
			return;
		}
		analyzer.GetSpectrumLevels(ref data);
		// A zero first band skips the frame and keeps the previous heights.
		if (data[0] == 0)
		{
			return;
		}
	
		for (int i = 0; i < BandWidth; i++)
		{
			// The level is log-scaled to the 250 height: 10 gives 250, 1 gives 125 and 0.1 about
			// 41.7; zero or less gives 0.
			float h = data[i] > 0 ? (Mathf.Log10(data[i]) + 1.5f) / 3 * Height : 0;
			objects[i].SetSizeDeltaY(h);
		}
	}

	/// <summary> 画像をセットする </summary>
	public void SetImage(Sprite sprite)
	{
		for (int i = 0; i < BandWidth; i++)
		{
			images[i].sprite = sprite;
		}
	}

	public void Dispose()
	{
		if (analyzer != null)
		{
			analyzer.Dispose();
			analyzer = null;
		}
	}

	private void OnDestroy()
	{
		Dispose();
	}
}
