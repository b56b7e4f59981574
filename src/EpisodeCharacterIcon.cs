using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A character's face and name in the episode screens; sub (supporting) characters carry a mark.
/// With a tap action the icon is a button, without one it only shows the character.
/// </summary>
public class EpisodeCharacterIcon : MonoBehaviour
{
	[SerializeField] private Button button;
	[SerializeField] private RawImage face;
	[SerializeField] private Text characterName;
	[SerializeField] private GameObject subMark;

	public long CharacterId { get; private set; }

	public void Initialize(TaskQueue queue, long characterId, bool isSub, Action onTap)
	{
		CharacterId = characterId;
		var master = CharacterMaster.GetByPK(characterId);
		characterName.text = master.CharacterName;
		subMark.SetActive(isSub);
		queue.EnqueueLoadTexture(master.GetSquareFaceFileName(), t => face.texture = t);

		button.interactable = onTap != null;
		if (onTap != null)
		{
			button.AddTapSE();
			button.onClick.AddListener(() => onTap());
		}
		gameObject.SetActive(true);
	}
}
