/*
 * Drives the battle result screen in two phases: the score panel first, then the reward panel,
 * then a return to the map scene. Start reads the battle response from the scene load parameter
 * and sets up the header, the leader illustration and both result parts. It passes showTapToNext
 * to each part as its finish callback, so the tap prompt appears once that part's animation ends.
 * Each tap on the prompt or the retry button runs onTapNext, which advances the phase; the retry
 * button first swaps in a load parameter carrying the battle's site id.
 */
using Donuts.Common;
using Donuts.Network;
using UnityEngine;
using UnityEngine.UI;

public class JackBattleResultManager : JackSceneBase
{
    enum Phase
    {
        Score,
        Reward
    }

    [SerializeField]
    JackTeamIconHeader header;

    [SerializeField]
    RawImage character;

    [SerializeField]
    JackBattleResultScore score;

    [SerializeField]
    JackBattleResultReward reward;
    
    [SerializeField]
    AdditiveBlinkerBase tapToNext;

    [SerializeField]
    Button tapToNextButton;

    [SerializeField]
    Button retryButton;

    /// <summary>
    /// Starts at Score, the enum's default value, so the first tap hides the score and shows the
    /// reward.
    /// </summary>
    Phase phase;

    JackMapLoadParameter loadParameter;

    void Start()
    {
        var loadParam = SceneManager.Instance.LoadParameter as BattleLoadParameter;
        var userResult = (NetworkModel.ResJackBattleUserResult)loadParam.response;
        header.SetHeader(userResult.teamId);
        var characterMaster = SingletonBase<Player>.Instance.GetMainUnit().GetLeader().UserCard.Master;
        initTask.EnqueueLoadTexture(characterMaster.GetStandUpIllustFileName(), (tex) =>
        {
            character.texture = tex;
            character.SetNativeSize();
        });
        score.Initialize(userResult, showTapToNext);
        reward.Initialze(initTask, userResult, showTapToNext);

        tapToNextButton.onClick.AddListener(onTapNext);
        // The default map parameter is built with 0. Only the retry button replaces it with the
        // battle's site id, and goNextScene passes whichever value is current when the reward
        // phase ends.
        loadParameter = new JackMapLoadParameter(0);
        retryButton.onClick.AddListener(() =>
        {
            loadParameter = new JackMapLoadParameter(userResult.siteId);
            onTapNext();
        });
        startTask(score.Show);
    }

    void showTapToNext()
    {
        tapToNext.transform.parent.gameObject.SetActive(true);
        tapToNext.StartBlink(0.25f);
    }

    void onTapNext()
    {
        tapToNext.transform.parent.gameObject.SetActive(false);
        tapToNext.StopBlink();
        SoundManager.Instance.PlaySE(SE.ButtonTap);
        switch (phase)
        {
            case Phase.Score:
                score.Hide();
                reward.Show();
                phase = Phase.Reward;
                break;
            case Phase.Reward:
                reward.Hide();
                goNextScene();
                break;
        }
    }

    void goNextScene()
    {
        // If the scene load is aborted, the prompt is shown and blinks again. The phase stays
        // Reward, so the next tap tries the scene change again.
        SceneManager.Instance.OnAbortLoad += () =>
        {
            tapToNext.transform.parent.gameObject.SetActive(true);
            tapToNext.StartBlink(0.25f);
        };
        SceneManager.Instance.BackTo(Scene.JackMap, loadParameter);
    }
}
