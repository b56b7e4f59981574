/*
 * Runs the live battle result screen from the load parameter passed in by the previous scene.
 * Input is blocked while the score and reward panels queue their loading on the shared initial
 * task queue. When that queue finishes, the score, reward and tap-to-next tweens start, and input
 * is released once the tap-to-next tween has shown. The callback handed to the reward panel runs
 * the level-up animation and forced popup, then reveals the blinking tap prompt. Tapping the
 * prompt loads the battle top scene.
 */
using Donuts;
using Donuts.Common;
using Donuts.Network;
using NetworkModel;
using UnityEngine;
using UnityEngine.UI;
public class LiveBattleResultManager : SceneBase
{
    [SerializeField]
    private LiveBattleResultScore score;
    [SerializeField]
    private PerforMatchBattleResultReward rewardEventPoint;
    [SerializeField]
    private AdditiveBlinkerBase tapToNext;
    [SerializeField]
    private FrameTween tapToNextTween;
    [SerializeField]
    private LevelUpAnimationManager levelUpAnim;
    protected override bool isOldDesign
    {
        get
        {
            return false;
        }
    }
    protected override bool hasTriangles
    {
        get
        {
            return false;
        }
    }
    private void Start()
    {
        var p = SingletonMonoBehaviour<SceneManager>.Instance.LoadParameter as LiveBattleResultLoadParameter;
        this.initialize(p.Data, p.Result);
    }
    private void initialize(ResLiveBattleResult res, LiveBattleManager.Result result)
    {
        InputBlocker.Instance.Block();
        // Release is tied to the tap-to-next tween, so the Block above lasts until that tween has
        // finished showing.
        tapToNextTween.OnShowFinish.AddListener(InputBlocker.Instance.Release);
        score.Initialize(initTask, res, result);
        rewardEventPoint.Initialize(initTask, res.rewardEventAchieveList, delegate
        {
            if (res.levelUpFlg)
            {
                if (res.forcePopup != null)
                {
                    // With a level-up, the forced popup is shown from the animation's OnFinished
                    // event, so it follows the animation rather than running alongside it.
                    levelUpAnim.OnFinished += () => res.forcePopup.ShowPopup();
                }
                levelUpAnim.Play();
            }
            else
            {
                if (res.forcePopup != null)
                {
                    res.forcePopup.ShowPopup();
                }
            }
            // The prompt is shown straight after either branch; it does not wait for the level-up
            // animation or the popup.
            showTapToNext();
        });
        startTask(delegate
        {
            score.Show();
            rewardEventPoint.Show();
            tapToNextTween.StartTween();
        });
    }
    private void showTapToNext()
    {
        tapToNext.transform.parent.gameObject.SetActive(true);
        tapToNext.StartBlink(0.25f, 1f);
    }
    public void OnTapNext()
    {
        tapToNext.transform.parent.gameObject.SetActive(false);
        tapToNext.StopBlink();
        SoundManager.Instance.PlaySE(SE.ButtonTap);
        // If the scene load is aborted, this handler shows and restarts the prompt so the player
        // can tap again.
        SingletonMonoBehaviour<SceneManager>.Instance.OnAbortLoad += delegate
        {
            tapToNext.transform.parent.gameObject.SetActive(true);
            tapToNext.StartBlink(0.25f, 1f);
        };
        SingletonMonoBehaviour<SceneManager>.Instance.LoadScene(Scene.LiveBattleTop);
    }
}
