using System.Linq;
using NetworkModel;
using UnityEngine;
using UnityEngine.UI;
using uTools;

/// <summary>
/// Character list entry of the home screen's training menu: leads to the character select scene and
/// slides an info bar (characters open for lessons, selfish-mode notice) in and out with the menu.
/// </summary>
public class IngHomeCharacterListMenu : MonoBehaviour
{
	[SerializeField] private Button button;
	[SerializeField] private uTweenPosition infoBarTween;
	[SerializeField] private Text lessonCharacterNum;
	[SerializeField] private GameObject selfishMark;

	public bool IsShowInfoBar { get; private set; }

	public void Initialize(ResIngHomeMain res)
	{
		lessonCharacterNum.text = res.characterInfoList.Count(c => c.canLesson && !c.isLock).ToString();
		selfishMark.SetActive(res.characterInfoList.Any(c => c.selfishMode));

		button.AddTapSE();
		button.onClick.AddListener(() =>
		{
			SceneManager.Instance.LoadScene(Scene.IngCharacterSelect);
		});
	}

	/// <summary>
	/// Forward slides the bar in, Reverse out; skipping sets the end position at once.
	/// </summary>
	public void ToggleInfoBar(PlayDirection direction, bool isSkipAnimation)
	{
		IsShowInfoBar = direction == PlayDirection.Forward;
		if (isSkipAnimation)
		{
			infoBarTween.enabled = false;
			infoBarTween.value = IsShowInfoBar ? infoBarTween.to : infoBarTween.from;
		}
		else
		{
			infoBarTween.Play(direction);
		}
	}
}
