using System;
using UnityEngine;

/// <summary>
/// Reveal of one card drawn outside the gacha scenes (the tutorial's first idol, a random prize):
/// the card is shown through the normal or the rare reveal, then the callback gets the animation's
/// object, which the caller destroys when done with it.
/// </summary>
public class SingleGachaAnimation : MonoBehaviour
{
	private const string PrefabName = "Gacha/SingleGachaAnimation";

	/// <summary>Texture slot of the card in both reveals.</summary>
	private const int CardIndex = 1;

	[SerializeField] private SsSprite anime;
	[SerializeField] private SsAnimation normalAnimation;
	[SerializeField] private SsAnimation rareAnimation;

	/// <summary>
	/// rarity picks the reveal; None uses the card's own rarity. Above Silver (as in the draw
	/// scenes) the rare reveal plays.
	/// </summary>
	public static void Play(long cardId, Action<GameObject> onFinish, Rarity rarity)
	{
		InputBlocker.Instance.Block();
		ResourceManager.Instance.InstantiatePrefab<SingleGachaAnimation>(PrefabName, animation =>
		{
			animation.play(cardId, onFinish, rarity);
		});
	}

	void play(long cardId, Action<GameObject> onFinish, Rarity rarity)
	{
		var master = CardMaster.GetByPK(cardId);
		var shownRarity = rarity == Rarity.None ? master.Rarity : rarity;
		bool isRare = (int)shownRarity > 2;

		ResourceManager.Instance.LoadTexture(master.GetCardFileName(), texture =>
		{
			anime.Animation = isRare ? rareAnimation : normalAnimation;
			anime.SetTextureAtIndex(CardIndex, texture, false);
			anime.AnimationFinished = _ =>
			{
				anime.AnimationFinished = null;
				InputBlocker.Instance.Release();
				if (onFinish != null)
				{
					onFinish(gameObject);
				}
			};
			anime.gameObject.SetActive(true);
			GameUtility.SimpleReplay(anime);
			SoundManager.Instance.PlaySE(isRare ? SE.CaravanGachaShowRare : SE.CaravanGachaShow);
		});
	}
}
