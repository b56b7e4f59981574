/*
 * Fills the card-limited event result: a score that counts up from zero, plus the event points and
 * rewards from the base class and the status panel. The status panel receives onFinish and decides
 * when this part ends.
 */
using UnityEngine;
using UnityEngine.UI;
using NetworkModel;

public class LiveStageResultCardLimited : LiveStageResultEventBase
{
    [SerializeField]
    private ImageString score;
    [SerializeField]
    private FrameTween numberUpdateStartTween;
    [SerializeField]
    private LiveStageResultIngStatusPanel ingPanel;

    public override void Initialize(LiveStageResultManager.Data data, System.Action onFinish)
    {
        var info = data.Result.cardLimitedInfo;

        score.Initialize(ImageString.Type.LiveStageScoreBlue);
        score.SetText(0);
        // The score stays at 0 until this tween finishes showing, then counts up over 20 steps.
        numberUpdateStartTween.OnShowFinish.AddListener(() => score.StartNumberAnimation(20, 0, (int)info.score));

        initializeEvent(data.Task, info);
        ingPanel.Initialize(data.Result.ingStatus, onFinish);
    }
}
