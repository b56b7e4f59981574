using UnityEngine;
using UnityEngine.UI;

using Donuts;

// Token: 0x020004AD RID: 1197
public class OrnamentSlotReleaseNode : MonoBehaviour
{
	// Token: 0x06001988 RID: 6536 RVA: 0x000E0898 File Offset: 0x000DEC98
	public void SetData(long characterId)
	{
		CharacterMaster characterMaster = CharacterMaster.GetByPK(characterId);
		this.name.text = characterMaster.CharacterName;
		// The character block stays hidden until the face texture has loaded.
		ResourceManager.Instance.LoadTexture(characterMaster.GetSquareFaceFileName(), delegate(Texture2D t)
		{
			this.icon.texture = t;
			this.character.SetActive(true);
		});
	}

	// Token: 0x04001BC3 RID: 7107
	[SerializeField]
	private GameObject character;

	// Token: 0x04001BC4 RID: 7108
	[SerializeField]
	private RawImage icon;

	// Token: 0x04001BC5 RID: 7109
	[SerializeField]
	private Text name;
}
