/*
 * Shows a value before and after a gain and counts the after number from the old total to the new
 * one once the parent tween finishes showing. A zero gain hides the difference row instead of
 * animating. Max mode adds its icon and shows the max overlay, fading it in after the count or
 * showing it at once when nothing was gained.
 */
using UnityEngine;
using UnityEngine.UI;

public class LiveStageResultBeforeAfter : MonoBehaviour
{
    [SerializeField]
    private ImageString before;
    [SerializeField]
    private ImageString after;
    [SerializeField]
    private Text diff;
    [SerializeField]
    private FrameTween parentTween;
    [SerializeField]
    private CanvasRenderer maxAfter;
    [SerializeField]
    private GameObject maxIcon;
    [SerializeField]
    private GameObject maxModeIcon;

    public void SetData(long getNum, long totalNum, bool isMaxMode = false)
    {
        // The old total comes from the new total; for example, total 150 with gain 30 gives 120.
        var beforeNum = totalNum - getNum;
        // The before label is optional. Without it, the after label takes the large style and
        // starts at the old value.
        if (before != null)
        {
            before.Initialize(ImageString.Type.LiveStageScore30);
            before.SetText(beforeNum);
            after.Initialize(ImageString.Type.NextNumberReslut);
        }
        else
        {
            after.Initialize(ImageString.Type.LiveStageScore30);
        }
        after.SetText(beforeNum);

        if (getNum != 0)
        {
            diff.text = getNum.ToString();
            // The count runs over 20 steps from the old total to the new one, with both cast to
            // int.
            parentTween.OnShowFinish.AddListener(() => after.StartNumberAnimation(20, (int)beforeNum, (int)totalNum, () =>
            {
                if (isMaxMode)
                {
                    SoundManager.Instance.PlaySE(SE.AuditionGachaShow);
                    maxAfter.gameObject.SetActive(true);
                    maxAfter.FadeAlpha(new CanvasRendererFadeConfig(0, 1, 0.3f, this, null));
                }
            }));
        }
        else
        {
            // Hides the parent of the difference text, so the whole difference row disappears.
            diff.transform.parent.gameObject.SetActive(false);
            if (isMaxMode)
            {
                if (before != null)
                    before.transform.parent.gameObject.SetActive(false);
                maxAfter.gameObject.SetActive(true);
                maxIcon.SetActive(true);
            }
        }

        if (isMaxMode)
            maxModeIcon.SetActive(true);
    }
}
