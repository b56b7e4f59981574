/*
 * Shows a number on digit sprites that fade in, stay for displayTime and then fade out.
 */
using Donuts.Common;
using UnityEngine;

public class NumberFader : MonoBehaviour
{
    [SerializeField]
    float fadeTime;

    [SerializeField]
    float displayTime;

    [SerializeField]
    SsSprite[] numbers;

    void Start()
    {
        // Hidden until the first UpdateNumber.
        this.numbers.ForEach(s => s.SetAlpha(0));
    }

    public void UpdateNumber(int number)
    {
        this.SetNumberInAnimation(this.numbers, number);
        this.numbers.ForEach(delegate (SsSprite s)
        {
            s.Fade(this.fadeTime, 1);
            // The fade-out starts displayTime after the fade-in began.
            s.StartCoroutine(GameUtility.WaitSeconds(delegate
            {
                s.Fade(this.fadeTime, 0);
            }, this.displayTime));
        });
    }

    public void SetNumberInAnimation(SsSprite[] animations, int number)
    {
        // Fills digits from the least significant, e.g. 305 on three sprites gives 5, 0, 3; higher
        // digits past the last sprite are dropped.
        foreach (var n in animations)
        {
            n.AnimFrame = number % 10;
            number /= 10;
        }
    }
}
