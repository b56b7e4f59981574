/*
 * Maps a rate to None, Alert or Emergency, and swaps the spectrum, title and band sprites only
 * when the level changes. The object is hidden at None, and the background shows only at
 * Emergency.
 */
using UnityEngine;
using UnityEngine.UI;

public class LiveBattleEmergency : MonoBehaviour
{
	private enum Status
	{
		None,
		Alert,
		Emergency,
	}

	private readonly float[] Border = new float[] { 0.5f, 0.2f, 0f };

	[SerializeField] private LiveBattleSpectrum spectrum;
	[SerializeField] private Sprite[] spectrumSprites;

	[SerializeField] private Image title;
	[SerializeField] private Sprite[] titleSprites;

	[SerializeField] private Image leftBand;
	[SerializeField] private Image rightBand;
	[SerializeField] private Sprite[] bandSprites;

	[SerializeField] private Image background;

	private Status currentStatus;

	public void UpdateStatus(float rate)
	{
		// Counts borders above the rate: 0.6 stays 0 (None), 0.3 gives 1 (Alert), 0.1 gives 2
		// (Emergency).
		var status = 0;
		while (rate < Border[status])
			status++;

		// Sprites and visibility are touched only on a level change.
		if (status != (int)currentStatus)
		{
			currentStatus = (Status)status;
			spectrum.SetImage(spectrumSprites[status]);
			gameObject.SetActive(currentStatus != Status.None);
			title.sprite = titleSprites[status];
			leftBand.sprite = rightBand.sprite = bandSprites[status];
			background.enabled = currentStatus == Status.Emergency;
		}
	}
}
