using System.Linq;
using NetworkModel;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A character icon in the home screen's bottom menu: face, level and tension, a mark for unread
/// mail from the character, a mark while the character is in selfish mode, and the count of
/// ornaments worn against the character's slots.
/// </summary>
public class IngHomeCharacterNode : IngHomeBottomMenuNodeBase
{
	[SerializeField] private RawImage face;
	[SerializeField] private IngCommonData commonData;
	[SerializeField] private GameObject newMailMark;
	[SerializeField] private GameObject selfishMark;
	[SerializeField] private Text ornamentNum;

	private IngCharacter data;

	public void SetData(IngCharacter character, IngMail[] mails)
	{
		data = character;
		task.EnqueueLoadTexture(character.Master.GetSquareFaceFileName(), t => face.texture = t);
		commonData.SetData(character.ingLevel, character.ingPoint, character.tension);
		newMailMark.SetActive(mails.Any(m => m.characterId == character.characterId && m.unread));
		selfishMark.SetActive(character.selfishMode);

		var detail = detailNode as IngHomeCharacterDetailNode;
		if (detail != null)
		{
			detail.SetCharacter(character);
		}
		UpdateStatus();
	}

	/// <summary>
	/// Shows the ornaments the character wears now, e.g. "2/3".
	/// </summary>
	public void UpdateStatus()
	{
		var worn = Player.Instance.UserOrnamentList.Count(o => o.characterId == data.characterId);
		ornamentNum.text = worn + "/" + data.slot;
	}
}
