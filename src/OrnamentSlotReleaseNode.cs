/*
 * Shows a character's name at once and its square face icon once loaded. The character object is
 * activated only in the texture callback, so it keeps its prefab state until the icon arrives.
 */
using UnityEngine;
using UnityEngine.UI;

using Donuts;

public class OrnamentSlotReleaseNode : MonoBehaviour
{
	public void SetData(long characterId)
	{
		CharacterMaster characterMaster = CharacterMaster.GetByPK(characterId);
		this.name.text = characterMaster.CharacterName;
		ResourceManager.Instance.LoadTexture(characterMaster.GetSquareFaceFileName(), delegate(Texture2D t)
		{
			this.icon.texture = t;
			this.character.SetActive(true);
		});
	}

	[SerializeField]
	private GameObject character;

	[SerializeField]
	private RawImage icon;

	[SerializeField]
	private Text name;
}
