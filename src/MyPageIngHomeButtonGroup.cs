/*
 * Sets up the my-page ing button. Without ing data, only a lock button is wired, and it shows the
 * open condition popup. With ing data, a tap captures the screen and loads the ing home with that
 * capture, and the lesson alert follows isLessonTime.
 */
using UI.Common;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// マイページのイングホームボタンのクラス
/// </summary>
public class MyPageIngHomeButtonGroup : MonoBehaviour
{
	[SerializeField]
	private Button ingButton;

	[SerializeField]
	private Button ingLock;

	[SerializeField]
	private GameObject ingLessonAlert = null;

	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name="ingInfo">イング情報</param>
	public void Initialize(NetworkModel.IngStatusForMyPage ingInfo)
	{
		if (ingInfo == null)
		{
			this.ingLock.gameObject.SetActive(true);
			this.ingLock.AddTapSE();
			this.ingLock.onClick.AddListener(() => SimplePopup.OkMessageWindow(MessageID.IngOpenCondition));
			return;
		}
		this.ingButton.AddTapSE();
		this.ingButton.onClick.AddListener(this.loadIngHomeScene);
		this.ingLessonAlert.SetActive(ingInfo.isLessonTime);
	}

	/// <summary>
	/// イングホームへ遷移
	/// </summary>
	private void loadIngHomeScene()
	{
		// The scene loads only inside the capture callback, so the texture exists when the
		// parameter is built.
		StartCoroutine(GameUtility.CaptureScreen(delegate (Texture2D texture)
		{
			IngHomeLoadParameter param = new IngHomeLoadParameter(texture);
			SceneManager.Instance.LoadScene(Scene.IngHome, param);
		}));
	}
}
