/*
 * Shows the player's team, character face, character name image and event point total on the event
 * top screen, and opens a team check popup on tap. With a null status it returns before activating
 * itself. Otherwise it activates and starts two texture loads whose callbacks fill the images.
 */
using Donuts.Common;
using UnityEngine;
using UnityEngine.UI;

public class JackTopTeamPanel : MonoBehaviour
{
    [SerializeField]
    Button teamCheckButton;

    [SerializeField]
    Sprite[] teamSprites;

    [SerializeField]
    Image teamImage;

    [SerializeField]
    RawImage characterIcon;

    [SerializeField]
    RawImage characterNameImage;

    [SerializeField]
    ImageString eventPointNumber;

    public void Initialize(NetworkModel.JackUserStatus userStatus)
    {
        if(userStatus == null)
        {
            return;
        }
        gameObject.SetActive(true);
        var teamInfo = userStatus.teamInfo;
        // teamId indexes teamSprites directly, so the array needs an entry per team id.
        teamImage.sprite = teamSprites[teamInfo.teamId];
        
        var characterMaster = CharacterMaster.GetByPK(teamInfo.characterId);
        SingletonMonoBehaviour<ResourceManager>.Instance.LoadTexture(characterMaster.GetSquareFaceFileName(), t =>
        {
            characterIcon.texture = t;
        });
        SingletonMonoBehaviour<ResourceManager>.Instance.LoadTexture(characterMaster.GetCharacterNameImageFileName(), t =>
        {
            characterNameImage.texture = t;
            characterNameImage.SetNativeSize();
        });

        teamCheckButton.AddTapSE();
        teamCheckButton.onClick.AddListener(() => BasePopUp<JackTeamCheckPopup>.CreateInstance(popup =>
        {
            // The team id is read from the captured userStatus when the button is tapped.
            popup.SetData(userStatus.teamInfo.teamId);
            popup.Show();
        }));

        eventPointNumber.Initialize(ImageString.Type.LiveStageScoreBlue);
        eventPointNumber.SetText(userStatus.numEventPoint);
    }
}
