/*
 * Two buttons switch PresentManager between the normal and interim boxes. SetAction wires them,
 * and UpdateLayout restyles them from manager.Status after each change.
 */
using UnityEngine;
using UnityEngine.UI;

public class PresentSceneSwitcher : MonoBehaviour
{

	[SerializeField]
	PresentManager manager;

	[SerializeField]
	Button normalButton;

	[SerializeField]
	Image normalLabel;

	[SerializeField]
	Button interimButton;

	[SerializeField]
	Image interimLabel;

	[SerializeField]
	Color activeLabelColor;

	[SerializeField]
	Color disableButtonColor;

	[SerializeField]
	Text interimNotify;

	public void SetAction()
	{
		//通常ボタンにボタン音を設定及びイベントを設定
		normalButton.AddTapSE();
		normalButton.onClick.AddListener(() =>
		{
			manager.ChangeSceneType(PresentBoxSceneType.Normal);
		});

		//持ち越しボタンにボタン音を設定及びイベントを設定
		interimButton.AddTapSE();
		interimButton.onClick.AddListener(() =>
		{
			manager.ChangeSceneType(PresentBoxSceneType.Interim);
		});
	}
	public void UpdateLayout(long interimNum = 0)
	{
		//スイッチのオンオフ切り替え
		var isSelectntNormalScene = manager.Status.SceneType == PresentBoxSceneType.Normal;
		normalButton.interactable = !isSelectntNormalScene;
		normalLabel.color = normalButton.interactable ?
							activeLabelColor : Color.white;
		interimButton.interactable = isSelectntNormalScene && interimNum > 0;
		interimLabel.color = interimButton.interactable ?
							 activeLabelColor : Color.white;

		if (isSelectntNormalScene && !interimButton.interactable)
		{
			var tmp = interimButton.colors;
			tmp.disabledColor = disableButtonColor;
			interimButton.colors = tmp;
		}

		interimNotify.transform.parent.gameObject.SetActive(isSelectntNormalScene && interimNum > 0);

		if (interimNum > 0)
		{
			interimNotify.text = interimNum.ToString();
		}
	}
}
