/*
 * The results panel for a live stage. It sets score, high score and combo to zero, fills in the
 * evaluation counts, may switch to the panic-tune layout, picks the leader's voice line, and wires
 * tween callbacks. Initialize only wires things up and the tweens control the timing. The numbers
 * count up when numberUpdateStartTween finishes showing. onFinish fires when the last tween
 * finishes. The share button hides itself while sharing is in progress.
 */
using UnityEngine;
using UnityEngine.UI;
using Donuts.Common;
using System.Linq;
using System;

public class LiveStageResultScore : LiveStageResultPart
{
    [SerializeField]
    private ImageString scoreNumber;

    [SerializeField]
    private ImageString hiscoreNumber;

    [SerializeField]
    private ImageString comboNumber;

    [SerializeField]
    private GameObject fullCombo;

    [SerializeField]
    private Image evaluationBg;

    [SerializeField]
    private ImageString[] evaluationNumbers;

    [SerializeField]
    private Text message;

    [SerializeField]
    private FrameTween messageTween;

    [SerializeField]
    private Text panicTuneMessage;

    [SerializeField]
    private FrameTween panicTuneMessageTween;

    [SerializeField]
    private RawImage[] panicTunes;

    [SerializeField]
    private Text damageRate;

    [SerializeField]
    private FrameTween numberUpdateStartTween;

    [SerializeField]
    private FrameTween lastTween;

    [SerializeField]
    private FrameTween panicTuneLastTween;

    [SerializeField]
    private Button resultTweetButton;

    /// <summary>
    /// Each evaluation slot i uses size i, largest first, so evaluationNumbers can have at most
    /// five entries.
    /// </summary>
    private readonly ImageString.Type[] NumberSizes = new ImageString.Type[] {
        ImageString.Type.LiveStageScore48,
        ImageString.Type.LiveStageScore36,
        ImageString.Type.LiveStageScore36,
        ImageString.Type.LiveStageScore30,
        ImageString.Type.LiveStageScore30,
    };

    public override void Initialize(LiveStageResultManager.Data data, Action onFinish)
    {
        //===============value setting===============
        scoreNumber.Initialize(ImageString.Type.LiveStageScoreBlue);
        scoreNumber.SetText(0);

        hiscoreNumber.Initialize(ImageString.Type.LiveStageScoreBlue);
        hiscoreNumber.SetText(0);

        comboNumber.Initialize(ImageString.Type.LiveStageScoreBlue);
        comboNumber.SetText(0);

        fullCombo.SetActive(data.ScoreManager.IsFullCombo);

        for (var i = 0; i < evaluationNumbers.Length; i++) {
            evaluationNumbers[i].Initialize(NumberSizes[i]);
            // Evaluations are offset by one: slot 0 shows Evaluations[1].
            evaluationNumbers[i].SetText(data.ScoreManager.Evaluations[i + 1].Value);
        }

        // The panic-tune layout is used when the first tune has a nonzero effectId or the event
        // type is NextNumber.
        var enablePanicTune = data.PanicTunes[0].effectId != 0 || data.EventType == LiveStageResultManager.EventType.NextNumber;
        if (enablePanicTune) {
            messageTween.gameObject.SetActive(false);
            panicTuneMessageTween.transform.parent.gameObject.SetActive(true);

            // Swapping these fields moves the voice message, its tween and the onFinish trigger
            // onto the panic-tune layout. They must be swapped before the voice and callback code
            // below uses them.
            message = panicTuneMessage;
            messageTween = panicTuneMessageTween;
            lastTween = panicTuneLastTween;
            lastTween.gameObject.SetActive(true);

            // Zip pairs each tune with an image, stopping at the shorter list. Execute forces the
            // lazy sequence so the loads are queued. Each image's parent appears when its texture
            // arrives.
            data.PanicTunes
                .Zip(panicTunes, (panicTune, img) => {
                    data.Task.EnqueueLoadTexture(panicTune.GetFileName(), (tex) => {
                        img.transform.parent.gameObject.SetActive(true);
                        img.texture = tex;
                        img.SetNativeSize();
                    });
                    return img;
                })
                .Execute();

            if (data.EventType == LiveStageResultManager.EventType.NextNumber) {
                damageRate.transform.parent.gameObject.SetActive(true);
                damageRate.text = data.Result.userEventStatus.damageRate.ToString();
            }
        }

        //====================Character Voice=================
        CharacterVoiceType voiceType = CharacterVoiceType.LiveStageResult;
        // A rank of S or above picks the S voice line.
        if (data.ScoreManager.NowRank >= ScoreRank.S) {
            voiceType = CharacterVoiceType.LiveStageResultS;
        }
        var voiceMaster = data.Leader.Master.GetCharacterVoiceMaster(voiceType);
        // A character with no voice of this type shows no message and plays nothing.
        message.text = voiceMaster != null ? voiceMaster.Message : string.Empty;
        // The voice plays once the message tween finishes showing, and never during the tutorial.
        if (voiceMaster != null && !TutorialManager.Instance.InTutorial) {
            messageTween.OnShowFinish.AddListener(delegate () {
                voiceMaster.PlayVoice();
            });
        }

        //=====================callback settings============
        numberUpdateStartTween.OnShowFinish.AddListener(delegate () {
            int score = data.ScoreManager.NowScore.Value;
            // The high score shown is the larger of this score and stored achievement 0, so 9000
            // against a stored 8500 shows 9000.
            int highScore = Mathf.Max(score, (int)data.Chart.userAchieveList[0].highValue);
            scoreNumber.StartNumberAnimation(20, 0, score);
            hiscoreNumber.StartNumberAnimation(20, 0, highScore);
            comboNumber.StartNumberAnimation(20, 0, data.ScoreManager.MaxCombo.Value);
        });

        lastTween.OnShowFinish.AddListener(delegate () {
            onFinish();
        });

        resultTweetButton.onClick.AddListener(delegate () {
            // The button stays hidden while the share coroutine runs and comes back from its
            // callback, so it can't be tapped again mid-share.
            resultTweetButton.gameObject.SetActive(false);
            StartCoroutine(SNSManager.LiveStageResultShare(data.Chart, delegate () {
                resultTweetButton.gameObject.SetActive(true);
            }));
        });
    }
}
