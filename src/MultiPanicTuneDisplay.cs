/*
 * Shows the panic tunes of a rule. A single tune goes in one static image; several go in a strip
 * that scrolls left forever, wrapping items to its end. Images load asynchronously and take their
 * native size when ready.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using NetworkModel;
using Donuts.Common;

public class MultiPanicTuneDisplay : MonoBehaviour
{
    [SerializeField]
    private Image singleImage;
    [SerializeField]
    private Image[] multiImages;
    [SerializeField]
    private RectTransform scroller;
    [SerializeField]
    private RectTransform[] scrollObjects;

    private readonly Vector2 scrollDefaultPosition = new Vector2(50, 0);

    /// <summary>
    /// パニックチューンを表示する
    /// </summary>
    public void Change(ExlivePanicRuleMaster master)
    {
        // Stops any running scroll so that two loops never move the strip at once.
        StopAllCoroutines();
        if (master.PanicTunes.Length == 1)
        {
            setImage(singleImage, master.PanicTunes[0]);
            singleImage.gameObject.SetActive(true);
            scroller.gameObject.SetActive(false);
        }
        else
        {
            for (int i = 0; i < master.PanicTunes.Length; i++)
            {
                setImage(multiImages[i], master.PanicTunes[i]);
            }
            singleImage.gameObject.SetActive(false);
            scroller.gameObject.SetActive(true);
            scroller.anchoredPosition = scrollDefaultPosition;
            // Resets the objects' sibling order to array order so the wrap index starts at the
            // first one.
            scrollObjects.ForEach(o => o.SetAsLastSibling());
            StartCoroutine(scroll());
        }
    }

    private void setImage(Image image, PanicTune panicTune)
    {
        ResourceManager.Instance.LoadTexture(panicTune.GetMiddleFileName(), tex =>
        {
            image.sprite = tex.ToSprite();
            image.SetNativeSize();
        });
    }

    private IEnumerator scroll()
    {
        var i = 0;
        // The offset between local and anchored x lets the wrap check below compare against the
        // anchored position.
        var anchorDiff = scroller.localPosition.x - scroller.anchoredPosition.x;
        while (true)
        {
            scroller.AddLocalPositionX(-1);
            // Once the leading object has moved its full width past the left edge, it goes to the
            // end and the strip shifts right by that width, so the view stays continuous.
            if (scroller.localPosition.x < -scrollObjects[i].sizeDelta.x + anchorDiff)
            {
                scrollObjects[i].SetAsLastSibling();
                scroller.AddLocalPositionX(scrollObjects[i].sizeDelta.x);
                // Wraps to the next object in order, since the moved one is now last.
                i = ++i % scrollObjects.Length;
            }            
            yield return null;
        }
    }
}
