using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows a number with one Image per digit, taking each digit's look from the sprites 0 to 9.
/// Digit images run from the lowest digit up; leading zeros are hidden.
/// </summary>
public class SpriteNumber : MonoBehaviour
{
	[SerializeField] private Sprite[] numberSprites;
	[SerializeField] private Image[] digits;
	[SerializeField] private Image minusSign;

	public int Number { get; private set; }

	public void SetNumber(int number)
	{
		Number = number;
		// Values beyond the digit count keep only their lower digits, e.g. 12345 on 4 digits shows 2345.
		int rest = Mathf.Abs(number);
		for (int i = 0; i < digits.Length; i++)
		{
			bool show = i == 0 || rest > 0;
			digits[i].gameObject.SetActive(show);
			if (show)
			{
				digits[i].sprite = numberSprites[rest % 10];
			}
			rest /= 10;
		}
		if (minusSign != null)
		{
			minusSign.gameObject.SetActive(number < 0);
		}
	}
}
