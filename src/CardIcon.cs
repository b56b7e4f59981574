/*
 * Shows a card's face, a frame chosen by live card type and a rarity badge. SetData loads the face
 * texture asynchronously and then hands it to SetDataWithoutLoading, which falls back to Clear for
 * rarity 0.
 */
using UnityEngine;
using UnityEngine.UI;
using Donuts.Common;
using Network = NetworkModel;

public class CardIcon : MonoBehaviour
{
	[SerializeField]
	private Image image;

	[SerializeField]
	private Image frame;

	[SerializeField]
	private Image rarity;

	[SerializeField]
	private Sprite noCardSprite;

	[SerializeField]
	private Sprite[] frameSprites;

	[SerializeField]
	private Sprite[] raritySprites;

	private const float Gray = 0.4f;

	public void SetData ( CardMaster card )
	{
		if ( card == null ) {
			Clear();
			return;
		}

		SingletonMonoBehaviour<ResourceManager>.Instance.LoadTexture (
			card.GetCardFaceFileName(),
			tex => SetDataWithoutLoading (
				tex, ( int )card.CardTypeMaster.LiveCardType, card.RarityId
			)
		);
	}

	public void SetDataWithoutLoading ( Texture2D faceTexture, int liveCardType, int rarityId )
	{
		// Rarity zero is handled like a null card, so zero is never used as a raritySprites index.
		if (rarityId == 0) {
			Clear();
			return;
		}

		image.sprite = faceTexture.ToSprite();
		frame.sprite = frameSprites [ liveCardType ];
		rarity.sprite = raritySprites [ rarityId ];
		rarity.enabled = true;
	}

	public void Clear()
	{
		image.sprite = noCardSprite;
		frame.sprite = frameSprites[0];
		rarity.enabled = false;
	}

	public void SetBlackOut()
	{
		// Tints all three images to 40% gray; Clear and SetDataWithoutLoading don't reset color,
		// so a reused icon stays dimmed.
		var color = new Color(Gray, Gray, Gray);
		image.color = color;
		frame.color = color;
		rarity.color = color;
	}

	public void ToggleRarityIcon(bool isShow)
	{
		rarity.gameObject.SetActive(isShow);   
	}
}
