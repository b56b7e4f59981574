/*
 * Pauses the live stage and offers resume or quit. Show activates the menu and freezes the sound,
 * Time.timeScale and the background movie. Unpause hides the menu at once and plays a countdown
 * overlay, restoring all three only when the countdown ends. Quitting asks for confirmation, then
 * deletes the session and leaves the scene.
 */
using Donuts.Common;
using Donuts.Sound;
using Donuts.OverlayWindow;
using static MessageManager;
using UnityEngine;
using UnityEngine.UI;

public class PauseMenu : MonoBehaviour
{
    [SerializeField]
    LiveStageManager manager;

    [SerializeField]
    Button unpause;

    [SerializeField]
    Button finish;

    [SerializeField]
    SsSprite anime;

    [SerializeField]
    SsAnimation pauseAnimeData;

    [SerializeField]
    CriManaMovieControllerForUI bgCri;

    public void Initialize(bool isTest)
    {
        this.unpause.onClick.AddListener(this.Unpause);
        this.unpause.AddTapSE();

        // The finish button is only shown and wired outside tutorials and test plays.
        if (!TutorialManager.Instance.InTutorial && !isTest)
        {
            this.finish.gameObject.SetActive(true);
            this.finish.onClick.AddListener(this.onTapFinish);
            this.finish.AddTapSE();
        }
    }

    public void Unpause()
    {
        this.manager.PlayOverlay(OverlayType.CountDown, delegate
        {
            SoundManager.Instance.Unpause();
            // Time restarts only after the countdown.
            Time.timeScale = 1f;

            if (this.bgCri != null)
            {
                this.bgCri.Pause(false);
            }
        });

        this.gameObject.SetActive(false);
    }

    void onTapFinish()
    {
        BasePopUp<SimplePopup>.CreateInstance(delegate (SimplePopup popup)
        {
            popup.AddTitle();
            popup.AddTopInformation(MessageID.LiveStageStopConfirm, LiveStagePlayStatus.Instance.PointName);
            popup.AddButton(MessageID.ButtonLabelYes, delegate
            {
                // The session is deleted before the scene change.
                this.manager.DeleteSession();
                this.manager.MoveScene(Scene.None);
            }, MessageID.ButtonLabelNo);
        }, PopUpAlphaType.Light);
    }

    public void Show()
    {
        gameObject.SetActive(true);
        this.Pause();
    }

    public void Pause()
    {
        SoundManager.Instance.Pause();
        Time.timeScale = 0f;

        if (this.bgCri != null)
        {
            this.bgCri.Pause(true);
        }
    }
}
