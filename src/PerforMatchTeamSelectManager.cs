/*
 * Team selection scene. It requests the team list, sets up one type button per entry and plays the
 * intro tweens, with input blocked until the last tween has finished showing. Choosing a team
 * sends the selectTeam request and goes back to the previous scene on success.
 */
using Donuts;
using Donuts.Common;
using Donuts.Network;
using Donuts.Transition;
using NetworkModel;
using UnityEngine;

public class PerforMatchTeamSelectManager : PerforMatchSceneBase
{
    [SerializeField]
    private PerforMatchTeamTypeButton[] typeButtons;

    [SerializeField]
    private FrameTween[] tweens;

    private void Start()
    {
        var request = makeSceneRequest<ResTeamBattleTeamList>();
        request.OnSuccess += initialize;

        StartCoroutine(request.Connect());
    }

    private void initialize(ResTeamBattleTeamList res)
    {
        // Buttons are matched to entries by index, so typeButtons needs at least as many elements
        // as the list has entries.
        for (int i = 0; i < res.teamBattleEntryTeamList.Length; ++i)
        {
            typeButtons[i].Initialize(initTask, res.teamBattleEntryTeamList[i], type => connectTeamSelect(type));
        }

        var lastTween = tweens[tweens.Length - 1];
        InputBlocker.Instance.Block();
        lastTween.OnShowFinish.AddListener(() =>
        {
            InputBlocker.Instance.Release();
        });
        startTask(() =>
        {
            tweens.ForEach(t => t.StartTween());
        });
    }

    private void connectTeamSelect(long type)
    {
        var request = ApiClient.Instance.MakeRequest<ResTeamBattleTeamSelect>(
            new StringParam<long>("selectTeam", type)
        );

        request.OnSuccess += res =>
        {
            SceneManager.Instance.Back();
        };

        StartCoroutine(request.Connect());
    }
}
