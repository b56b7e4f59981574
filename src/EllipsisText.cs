/*
 * Fits a label to maxSizeX. When inactive, an overflowing text is clipped with an ellipsis. When
 * active, it scrolls in a loop: it slides left by its full width, jumps one mask width right of
 * its default spot, slides back into place, and repeats until Deactivate stops the tween.
 */
using UnityEngine;
using UnityEngine.UI;

public class EllipsisText : MonoBehaviour
{
    [SerializeField] private Text text;
    [SerializeField] private RectTransform textTrans;
    [SerializeField] private RectTransform maskTrans;
    [SerializeField] private GameObject ellipsis;

    [SerializeField] private float maxSizeX;
    [SerializeField] private float animationSpeed;
    [SerializeField] private float animationDelay;

    [SerializeField] private Vector2 defaultPosition;

    public string Text
    {
        get
        {
            return text.text;
        }
        set
        {
            text.text = value;
        }
    }

    public void SetActive(bool isActive)
    {
        if (isActive) Activate();
        else Deactivate();
    }

    public void Activate()
    {
        // Full width while scrolling, so no text is cut off.
        textTrans.SetSizeDeltaX(text.preferredWidth);
        ellipsis.gameObject.SetActive(false);

        if (text.preferredWidth > maxSizeX) animateText();
    }

    public void Deactivate()
    {
        // Stops the scroll loop before resetting position, so a pending completion cannot restart
        // it.
        iTween.Stop(text.gameObject);
        textTrans.anchoredPosition = defaultPosition;
        ellipsis.gameObject.SetActive(text.preferredWidth > maxSizeX);
        textTrans.SetSizeDeltaX(Mathf.Min(text.preferredWidth, maxSizeX));
    }

    private void animateText()
    {
        // iTween calls OnComplete by method name on oncompletetarget, which alternates animateText
        // and backAnimateText.
        iTween.MoveAdd(text.gameObject, iTween.Hash(
            "x", -text.preferredWidth,
            "speed", animationSpeed,
            "easeType", iTween.EaseType.linear,
            "delay", animationDelay,
            "OnComplete", "backAnimateText",
            "oncompletetarget", gameObject
        ));
    }

    private void backAnimateText()
    {
        // Starts just outside the mask on the right, then slides in over half the delay.
        textTrans.anchoredPosition = defaultPosition + new Vector2(maskTrans.sizeDelta.x, 0);
        iTween.MoveAdd(text.gameObject, iTween.Hash(
            "x", -maskTrans.sizeDelta.x,
            "time", animationDelay / 2,
            "easeType", iTween.EaseType.linear,
            "OnComplete", "animateText",
            "oncompletetarget", gameObject
        ));
    }
}
