/*
 * Builds the character select scene. The team-0 character entries, ordered by Lineup, fill the
 * description texts and queue their stand-up illustrations, and every other team gets a panel in a
 * carousel. The load parameter supplies the starting carousel index, and startTask runs the queued
 * texture loads.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using Donuts.Common;

public class JackCharacterSelectManager : JackSceneBase
{
    [SerializeField]
    private RawImage[] mcImages;

    [SerializeField]
    private Text[] mcDescriptions;

    [SerializeField]
    private JackTeamPanelBase teamBase;

    [SerializeField]
    private Carousel carousel;

    protected override BgmID bgm { get { return BgmID.Jack; } }

    void Start()
    {
        var param = SceneManager.Instance.LoadParameter as JackCharacterSelectLoadParameter;

        var masters = MasterBase<JackCharacterMaster>.FindAll(c => c.TeamId == 0).OrderBy(c => c.Lineup).ToArray();
        // mcDescriptions and mcImages are indexed by master position, so both arrays need at least
        // as many entries as there are team-0 characters.
        for (int i = 0; i < masters.Length; i++)
        {
            mcDescriptions[i].text = masters[i].Description;
            var cardId = masters[i].CardId;
            var card = CardMaster.GetByPK(cardId);
            var file = card.GetStandUpIllustFileName();
            // The loop index is copied so that each load callback writes to its own image and not
            // to the final value of i.
            int n = i;
            initTask.EnqueueLoadTexture(file, tex =>
            {
                mcImages[n].texture = tex;
            });
        }

        var teams = MasterBase<JackTeamMaster>.FindAll(t => t.TeamId != 0)
            .Select(t =>
            {
                var team = Instantiate(teamBase);
                team.SetData(t.TeamId, true);
                return team;
            }).ToArray();
        carousel.Initialize(teams, param.PickupIndex, true, Carousel.MoveDir.None);

        startTask();
    }
}

public class JackCharacterSelectLoadParameter : ISceneLoadParameter
{
    public int PickupIndex;

    public JackCharacterSelectLoadParameter(long teamId)
    {
        // Turns a team id into a zero-based carousel index clamped at 0: team 3 gives 2, and team
        // 1 or team 0 gives 0.
        PickupIndex = (int)Mathf.Max(0, (teamId - 1));
    }
}
