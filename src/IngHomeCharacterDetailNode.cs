using System.Linq;
using NetworkModel;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Detail panel of a character icon on the home screen: name, level and tension, the ornament
/// slots, and buttons to the character's detail scene and to a private lesson.
/// </summary>
public class IngHomeCharacterDetailNode : IngHomeBottomMenuDetailNodeBase
{
	[SerializeField] private Text characterName;
	[SerializeField] private IngCommonData commonData;
	[SerializeField] private OrnamentSlotManager slotManager;
	[SerializeField] private Button characterDetailButton;
	[SerializeField] private Button privateLessonButton;
	[SerializeField] private IngSceneBase ingScene;

	private IngCharacter data;

	protected override void setData()
	{
		characterDetailButton.AddTapSE();
		characterDetailButton.onClick.AddListener(() =>
		{
			var param = new CharacterDetailLoadParameter(data.characterId);
			SceneManager.Instance.LoadScene(Scene.CharacterDetail, param);
		});

		privateLessonButton.AddTapSE();
		privateLessonButton.onClick.AddListener(() => ingScene.ShowLessonSelectPopup(data));

		slotManager.CreateSlots();
	}

	public void SetCharacter(IngCharacter character)
	{
		data = character;
		characterName.text = character.Master.CharacterName;
		commonData.SetData(character.ingLevel, character.ingPoint, character.tension);
		privateLessonButton.gameObject.SetActive(character.canLesson);
		UpdateOrnamentData();
	}

	public void UpdateOrnamentData()
	{
		if (data == null)
		{
			return;
		}

		var userOrnaments = Player.Instance.UserOrnamentList
							.Where(o => o.characterId == data.characterId)
							.ToArray();
		slotManager.SetData(userOrnaments, data.characterId, data.slot);
	}
}
