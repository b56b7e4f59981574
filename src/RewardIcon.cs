/*
 * Shows one reward: its count as an image string, a frame and rarity chosen by reward type, and an
 * icon texture loaded asynchronously.
 */
using Donuts.Common;
using System;
using UnityEngine;
using UnityEngine.UI;

public class RewardIcon : MonoBehaviour {

	private const int ImageStringWidth = 18;

	[SerializeField]
	private RawImage image;

	[SerializeField]
	private Image normalFrame;

	[SerializeField]
	private Image cardTypeFrame;

	[SerializeField]
	private Mask mask;

	[SerializeField]
	private ImageString numText;

	[SerializeField]
	private Sprite[] typeSprites;

	[SerializeField]
	private Sprite[] rarities;

	[SerializeField]
	private Image rarity;

	public RawImage IconImage {
		get { return image; }
	}

	public void SetData(RewardData data, Action callback = null) {

		if (numText != null) {
			numText.Width = ImageStringWidth;
			numText.SetText("×" + data.Num);
		}

		toggleFrameType(data);

		image.name = data.IconFileName;
		ResourceManager.Instance.LoadTexture(data.IconFileName, t => {
			// image.name holds the latest requested file, so a texture from an earlier SetData
			// that finishes late is dropped; the callback still runs for each load.
			if(image.name == data.IconFileName) {
				image.texture = t;
			}

			if (callback != null) {
				callback();
			}
		});
	}

	private void toggleFrameType(RewardData data) {
		var isCard = data.Type == RewardType.Card;
		if (isCard) {
			// typeSprites is indexed by live card type and rarities by rarity id, so both arrays
			// must cover those values.
			cardTypeFrame.sprite = typeSprites[(int)data.CardMaster.CardTypeMaster.LiveCardType];
			rarity.sprite = rarities[data.CardMaster.RarityId];
		}

		bool isOrnament = data.Type == RewardType.Ornament;

		mask.enabled = isCard;
		cardTypeFrame.gameObject.SetActive(isCard);
		rarity.gameObject.SetActive(isCard);
		if (normalFrame != null) {
			normalFrame.gameObject.SetActive(!isCard && !isOrnament);
		}
	}
}
