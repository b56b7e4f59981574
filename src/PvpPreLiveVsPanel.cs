/*
 * Plays the "VS" intro before the live stage. An entry tween runs, then the logo flashes three
 * times, then the leader card's live-start voice plays. After the voice, the panel hides, input is
 * released and the caller's callback runs. Initialize must be called before Play, because the
 * voice comes from the card master it loads. Input stays blocked from the start of Play until the
 * voice finishes.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class PvpPreLiveVsPanel : MonoBehaviour {
    private const float WaitTime = 2.0f;
    private const int MaxFlashCount = 3;
    private const float FlashSpeed = 0.05f;
    private const float FlashWait = 0.1f;

    [SerializeField]
    private Image vsLogo;
    [SerializeField]
    private FrameTween tween;

    private CardMaster master;
        
    public void Initialize(long cardId)
    {
        master = CardMaster.GetByPK(cardId);
    }

    public void Play(System.Action callback)
    {
        InputBlocker.Instance.Block();
        gameObject.SetActive(true);        
        // A new listener is added on each Play, so calling Play twice would start the flash twice.
        tween.OnShowFinish.AddListener(() =>
        {
            StartCoroutine(flash(callback));
        });
        tween.StartTween();
    }

    private IEnumerator flash(System.Action callback)
    {
        // Each flash fades out over 0.05 s, waits 0.05 s, fades back in and waits 0.1 s. Three
        // flashes take about 0.45 s in total.
        for (int cnt = 0; cnt < MaxFlashCount; cnt++)
        {
            vsLogo.CrossFadeAlpha(0, FlashSpeed, false);
            yield return new WaitForSeconds(FlashSpeed);
            vsLogo.CrossFadeAlpha(1, FlashSpeed, false);
            yield return new WaitForSeconds(FlashWait);
        }

        master.PlayVoice(CharacterVoiceType.LiveStageStart, () => 
        {
            gameObject.SetActive(false);
            InputBlocker.Instance.Release();
            callback();
        });
    }
}
