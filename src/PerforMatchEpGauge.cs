/*
 * Shows event point gauge images and keeps their count in step with a recovery timer. Initialize
 * hides every gauge image, stores the recovery time per point and subscribes to the timer before
 * starting it. Each countdown tick turns the remaining time into a point count and enables that
 * many leading images. RecoverAction is raised when the recover button is pressed.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Donuts;
using NetworkModel;

public class PerforMatchEpGauge : MonoBehaviour
{
    [SerializeField]
    private Image[] gauges;

    [SerializeField]
    private Image[] gaugesBlinker;

    [SerializeField]
    private EventGaugeRecoveryTimer timer;

    [SerializeField]
    private Button recoverButton;

    private int curNum;
    private int maxNum;
    private long recoveryTimeSecond;
    public event System.Action RecoverAction;

    public int UserEpGaugeNum {
        get {
            return curNum;
        }
    }

    public bool IsEpGaugeMax {
        get {
            return curNum == maxNum;
        }
    }

    public void Initialize(TaskQueue task, EventCp data, long recoveryTimeSecond)
    {
        this.recoveryTimeSecond = recoveryTimeSecond;
        curNum = (int)data.numPoint;
        maxNum = (int)data.maxPoint;
        gauges.ForEach(g => g.enabled = false);
        gaugesBlinker.ForEach(g => g.enabled = false);

        int restRecoveryTime = Player.Instance.GetRestRecoveryTime(GaugeManager.Type.Event);

        timer.OnCountdown += onTimerCountdown;
        timer.Initialize(restRecoveryTime, recoveryTimeSecond);

        recoverButton.onClick.AddListener(() =>
            {
                if (RecoverAction != null)
                    RecoverAction();
            });
        recoverButton.AddTapSE();
    }

    private void updateEventCp(int eventCpNum)
    {
        curNum = eventCpNum;
        gauges.Take(curNum).ForEach(g => g.enabled = true);
        gaugesBlinker.Take(curNum).ForEach(g => g.enabled = true);
    }

    /// <summary>
    /// Counts down from the maximum, taking off one point for each started recoveryTimeSecond still
    /// remaining. With max 5, 600 s per point and 1000 s left, 1000 becomes 400 and then -200,
    /// which gives 3 points.
    /// </summary>
    private void onTimerCountdown(long recoveryTime)
    {
        int num = maxNum;
        while (recoveryTime > 0)
        {
            recoveryTime -= recoveryTimeSecond;
            num--;
        }
        updateEventCp(num);
    }

    public void OnUseItem(EventCp data)
    {
        // Takes the new maximum and current count from Player.Instance.EventCP, then resyncs the
        // timer with the remaining recovery time.
        maxNum = (int)Player.Instance.EventCP.maxNum;
        updateEventCp((int)Player.Instance.EventCP.currentNum);

        int restRecoveryTime = Player.Instance.GetRestRecoveryTime(GaugeManager.Type.Event);
        timer.UpdateRecoveryTime(restRecoveryTime);
    }
}
