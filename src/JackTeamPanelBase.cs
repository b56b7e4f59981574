/*
 * Carousel page for one team. It shows the team image, one character icon per character of the
 * team ordered by Lineup, and, when selectable, a team dot. Pickup and RemovePickup switch between
 * the picked state (panel button off, characters enabled, dot selected) and the reverse.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class JackTeamPanelBase : CarouselNode
{
    [SerializeField] private Sprite[] teamSprites;
    [SerializeField] private Image teamImage;
    [SerializeField] private JackCharacterIconBase characterNodeBase;
    [SerializeField] private JackTeamDotBase dotBase;

    private JackCharacterIconBase[] characters;
    private JackTeamDotBase teamDot;

    public override float Width { get { return 925f; } }

    public void SetData(int teamId, bool canSelect = true)
    {
        gameObject.SetActive(true);
        teamImage.sprite = teamSprites[teamId];
        characters = MasterBase<JackCharacterMaster>.FindAll(c => c.TeamId == teamId).OrderBy(c => c.Lineup).Select(c =>
        {
            var characterIcon = Instantiate(characterNodeBase);
            characterIcon.Initialize(c.CharacterId, canSelect);
            return characterIcon;
        }).ToArray();
        if (canSelect)
        {
            teamDot = Instantiate(dotBase);
            teamDot.Initialize(teamId);
        }
    }

    public override void Pickup()
    {
        updateWithChangePickup(true);
    }

    public override void RemovePickup()
    {
        updateWithChangePickup(false);
    }

    private void updateWithChangePickup(bool isPickup)
    {
        Button.interactable = !isPickup;
        characters.ForEach(c => c.IsEnable = isPickup);
        // teamDot exists only after SetData ran with canSelect true.
        teamDot.ChangeSelection(isPickup);
    }
}
