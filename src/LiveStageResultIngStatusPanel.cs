/*
 * Shows experience and level gains through two before/after widgets, then calls onFinish 20 frames
 * after the panel's tween finishes showing.
 */
using UnityEngine;
using NetworkModel;

public class LiveStageResultIngStatusPanel : MonoBehaviour
{
    [SerializeField]
    private FrameTween tween;
    [SerializeField]
    private LiveStageResultBeforeAfter exp;
    [SerializeField]
    private LiveStageResultBeforeAfter level;

    public void Initialize(IngStatusForExlive status, System.Action onFinish)
    {
        exp.SetData(status.getExp, status.totalExp);
        level.SetData(status.getLevel, status.totalLevel);

        tween.OnShowFinish.AddListener(() => StartCoroutine(GameUtility.WaitFrame(onFinish, 20)));
    }
}
