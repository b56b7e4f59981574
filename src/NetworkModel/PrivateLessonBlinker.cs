/*
 * Stops the blink animation, leaving the image fully white with the white overlay hidden. It then
 * deactivates the object after TensionUpAnimationDuration (0.5 seconds).
 */
using Donuts.Common;
using UnityEngine;
using UnityEngine.UI;

namespace NetworkModel
{
    /// <summary> ブリンカー </summary>
    public class PrivateLessonBlinker : MonoBehaviour
    {
        [SerializeField]
        new Animation animation;

        [SerializeField]
        Image image;

        [SerializeField]
        Image whiteImage;

        const float TensionUpAnimationDuration = 0.5f;

        public void StopWithAfterimage()
        {
            this.animation.Stop();
            this.image.color = Color.white;
            this.whiteImage.gameObject.SetActive(false);

            StartCoroutine(GameUtility.WaitSeconds(() => { this.gameObject.SetActive(false); }, TensionUpAnimationDuration));
        }
    }
}
