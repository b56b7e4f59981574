/*
 * Plays a two-phase ripple on a button image. After the serialized delay the object scales to 0.8
 * over 0.4 s; then the image fades from full to zero alpha while scaling to 1.2 over 0.65 s.
 * iTween chains the phases by calling startFade and replayAnimation by name. replayAnimation
 * resets the image and reports to the manager, so Initialize must be called before any animation
 * runs.
 */
using UnityEngine;
using UnityEngine.UI;
using Donuts;

public class PerforMatchButtonWave : MonoBehaviour
{
    [SerializeField]
    private Image wave;

    [SerializeField]
    private float delay;

    private PerforMatchButtonAnimationManager manager;

    private const float FirstPhaseTime = 0.4f;
    private const float SecondPhaseTime = 0.65f;
    private readonly Vector3 FadeStartScale = new Vector3(0.8f, 0.8f, 0.8f);
    private readonly Vector3 EndAnimScale = new Vector3(1.2f, 1.2f, 1.2f);

    public void Initialize(PerforMatchButtonAnimationManager manager)
    {
        this.manager = manager;
        transform.SetLocalScale(0f);
        wave.enabled = false;
    }

    public void ShowAnimation()
    {
        ResetAnimation();
        Play();
        wave.enabled = true;
    }

    public void Play()
    {
        iTween.ScaleTo(gameObject, iTween.Hash(
                "scale", FadeStartScale,
                "time", FirstPhaseTime,
                "delay", delay,
                "easetype", iTween.EaseType.linear,
                "oncomplete", "startFade",
                "oncompletetarget", gameObject));
    }

    /// <summary>
    /// iTween calls this through its method-name string, so renaming this method or replayAnimation
    /// silently breaks the chain.
    /// </summary>
    private void startFade()
    {
        wave.canvasRenderer.FadeAlpha(new CanvasRendererFadeConfig(1f, 0f, SecondPhaseTime, this));
        iTween.ScaleTo(gameObject, iTween.Hash(
                "scale", EndAnimScale,
                "time", SecondPhaseTime,
                "easetype", iTween.EaseType.linear,
                "oncomplete", "replayAnimation",
                "oncompletetarget", gameObject));
    }

    private void replayAnimation()
    {
        wave.canvasRenderer.SetAlpha(1f);
        wave.transform.SetLocalScale(0f);
        manager.FinishedAnimation();
    }

    public void HideAnimation()
    {
        wave.enabled = false;
    }

    public void ResetAnimation()
    {
        StopAllCoroutines();
        wave.transform.SetLocalScale(0f);
        if (GetComponent<iTween>() != null)
        {
            iTween.Stop(gameObject);
        }
    }
}
