/*
 * Character summary on the selection screen: it passes level, points and tension to the base
 * SetData and the character id to the ornament slot node.
 */
using Belrerel.Common;
using NetworkModel;
using UnityEngine;
using UnityEngine.UI;

public class PrivateLessonSelectCharacterData : IngCommonData
{
    [SerializeField]
    private OrnamentSlotReleaseNode node;

    public void SetData(NetworkModel.IngCharacter character)
    {
        SetData(character.ingLevel, character.ingPoint, character.tension);
        node.SetData(character.characterId);
    }
}
