/*
 * Runs one card slot of the gacha presentation: a small card image, a large copy that flies to the
 * centre, a new mark with a moving gloss, a sell icon and, for platinum cards, SsSprite effects.
 * FetchLargeImage must set cardMaster before Animate's rotate tween completes, because callback
 * reads its rarity. The large image is requested once, decrypted, and cached in largeTexture until
 * ClearLargeCardCache. Animate moves, scales and rotates the large card together. Only when that
 * finishes does callback let the large card button close it through hideLargeCard, which resets
 * the transform and hides any platinum effects.
 */
using System.Collections;
using System.Linq;
using Donuts.Common;
using Donuts.Crypt;
using Donuts.Network;
using NetworkModel;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ガチャ演出の一枚ずつのCardを管理
/// </summary>
public class CardSection : MonoBehaviour
{
	/// <summary>
	/// Frame the platinum in-animation starts from, set both when the effect is first created and
	/// on every replay.
	/// </summary>
	private const int PlatinumEffectStartFrame = 14;

	[SerializeField]
	private RawImage card;

	[SerializeField]
	private RawImage largeCard;

	[SerializeField]
	private Button largeCardButton;

	[SerializeField]
	private Image newMark;

	[SerializeField]
	private Image gloss;

	[SerializeField]
	private Image sell;

	public System.Action Callback;

	/// <summary>
	/// Filled by setLargeImage; FetchLargeImage reuses it instead of requesting again until
	/// ClearLargeCardCache sets it back to null.
	/// </summary>
	private Texture2D largeTexture;
	private CardMaster cardMaster;
	/// <summary>
	/// Stays null until the effect prefab has been instantiated; callback and hideLargeCard both
	/// use null to mean no effect exists yet.
	/// </summary>
	private SsSprite platinumInEffect;
	private SsSprite[] platinumLoopEffects;
	/// <summary>
	/// hideLargeCard puts the large card back at this position, undoing Animate's move to
	/// Vector3.zero.
	/// </summary>
	private readonly Vector3 OriginalPosition = new Vector3(-308, -26, 0);
	private readonly Vector3 LargeScale = new Vector3(2.22f, 2.22f, 2.22f);

	#region State properties

	public Button Card { get; private set; }

	#endregion

	#region Unity events

	private void Awake()
	{
		Card = card.GetComponent<Button>();
	}

	#endregion

	#region Public methods

	/// <summary>
	/// テクスチャを全体に設定する。
	/// </summary>
	/// <param name="texture">Texture.</param>
	public void SetTexture(Texture2D texture)
	{
		// Both images get the same texture, so the large view shows the card face until a fetched
		// large image replaces it.
		card.texture = texture;
		largeCard.texture = texture;
	}

	public void ShowNewMark()
	{
		newMark.gameObject.SetActive(true);
		gloss.gameObject.SetActive(true);
		// After a 1 s delay the gloss moves by (400, -400) over 0.5 s, and LoopType.loop makes it
		// jump back and repeat.
		iTween.MoveBy(gloss.gameObject, iTween.Hash
		(
			"x", 400,
			"y", -400,
			"time", 0.5f,
			"easeType", iTween.EaseType.linear,
			"loopType", iTween.LoopType.loop,
			"delay", 1.0f
		));
	}

	// 拡大カード画像の取得
	public void FetchLargeImage(CardMaster card)
	{
		cardMaster = card;
		// 拡大画像がまだなければResImageでデータを取ってくる。
		if (largeTexture == null)
		{
			var request = ApiClient.Instance.MakeRequest<ResImage>(new StringParam<int>("cardId", card.CardId));
			// Backslashes are stripped before the path is used as a download URL, so "a\/b.png"
			// becomes "a/b.png".
			request.OnSuccess += res => StartCoroutine(setLargeImage(res.imgPath.Replace("\\", string.Empty)));
			StartCoroutine(request.Connect());
		}
		else
		{
			largeCard.texture = largeTexture;
		}
	}

	private IEnumerator setLargeImage(string url)
	{
		SingletonMonoBehaviour<ConnectingManager>.Instance.Activate();
		var www = ApiClient.Instance.CreateWWW(url);
		yield return www;
		// The 2x2 size is only a placeholder; LoadImage resizes the texture to the decoded image.
		largeTexture = new Texture2D(2, 2, TextureFormat.RGBA32, false);
		// The downloaded bytes are decrypted first and only then decoded as an image.
		largeTexture.LoadImage(Manager.Decrypt<byte[]>(www.bytes, false));
		largeCard.texture = largeTexture;
		SingletonMonoBehaviour<ConnectingManager>.Instance.Deactivate();
	}

	public void Animate()
	{
		// The button is shown at once, but it gets its hide listener only in callback, so taps
		// during the tween do nothing.
		largeCardButton.gameObject.SetActive(true);

		iTween.MoveTo(largeCard.gameObject, iTween.Hash(
			"position", Vector3.zero,
			"time", 0.6f,
			"easetype", iTween.EaseType.linear
		));

		iTween.ScaleTo(largeCard.gameObject, iTween.Hash(
			"scale", LargeScale,
			"time", 0.6f,
			"easetype", iTween.EaseType.linear
		));

		// iTween calls the completion method by its name "callback" on this gameObject, so
		// renaming that private method silently breaks the close wiring; this tween alone carries
		// it because all three last 0.6 s.
		iTween.RotateTo(largeCard.gameObject, iTween.Hash(
			"z", -90,
			"time", 0.6f,
			"easetype", iTween.EaseType.linear,
			"oncomplete", "callback",
			"oncompletetarget", gameObject
		));
	}

	private void hideLargeCard()
	{
		// Stops running tweens so that closing mid-animation doesn't keep moving the card after
		// its transform is reset.
		iTween.Stop(largeCard.gameObject);
		var t = largeCard.transform;
		t.position = OriginalPosition;
		t.localScale = Vector3.one;
		t.localRotation = Quaternion.identity;
		// Clearing listeners keeps callback from stacking another hideLargeCard handler each time
		// the card is opened.
		largeCardButton.onClick.RemoveAllListeners();
		largeCardButton.gameObject.SetActive(false);

		// プラ演出中にカードを閉じたらエフェクトもストップ
		if (platinumInEffect != null)
		{
			// The loop effects and the effect root are deactivated here; callback's reuse branch
			// reactivates the root and replays from the start frame.
			platinumLoopEffects.ForEach(delegate(SsSprite effect)
			{
				effect.gameObject.SetActive(false);
			});
			platinumInEffect.transform.parent.gameObject.SetActive(false);
		}
	}

	private void callback()
	{
		largeCardButton.onClick.AddListener(hideLargeCard);

		if (cardMaster.RarityId == (int)Rarity.Platinum)
		{
			if (platinumInEffect == null)
			{
				// プラチナ演出があるのでガチャの高速取得で二重に生成しないように
				ResourceManager.Instance.InstantiatePrefab("PlatinumEffect", delegate(GameObject obj)
				{
					// Parenting under the button makes the effect show and hide with it; true
					// keeps its world position.
					obj.transform.SetParent(largeCardButton.transform, true);
					var anims = obj.GetComponentsInChildren<SsSprite>(true);
					// First throws if no child SsSprite has this name.
					platinumInEffect = anims.First(anime => anime.name == "ps_in_1_ssa");
					// Every other SsSprite under the prefab becomes a loop effect.
					platinumLoopEffects = anims.Where(anime => anime.name != platinumInEffect.name).ToArray();
					platinumInEffect.AnimFrame = PlatinumEffectStartFrame;
					platinumInEffect.AnimationFinished = delegate
					{
						// When the in-animation ends, it is hidden one frame later while every
						// loop effect restarts.
						StartCoroutine(GameUtility.WaitFrame(() => platinumInEffect.gameObject.SetActive(false)));
						platinumLoopEffects.ForEach(effect => GameUtility.Replay(effect));
					};
				});
			}
			else
			{
				platinumInEffect.transform.parent.gameObject.SetActive(true);
				GameUtility.Replay(platinumInEffect);
				platinumInEffect.AnimFrame = PlatinumEffectStartFrame;
			}
		}
	}

	public void ClearLargeCardCache()
	{
		// The next FetchLargeImage downloads the image again.
		largeTexture = null;
	}

	public void ShowSellIcon()
	{
		sell.gameObject.SetActive(true);
	}

	public void Flip(Texture2D texture, System.Action callback)
	{
		StartCoroutine(GameUtility.FlipCard(card, texture, callback));
	}

	#endregion
}
