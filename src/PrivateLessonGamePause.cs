/*
 * Connects the pause button and the pause screen's resume and quit buttons to the scene manager.
 * Resume hides the screens and starts the manager's countdown. Quit asks the manager for its
 * confirmation popup.
 */
using UnityEngine;
using UnityEngine.UI;

public class PrivateLessonGamePause : MonoBehaviour
{
    #region SerializedField
	[SerializeField]
	private PrivateLessonGameSceneBaseManager manager;
	[SerializeField]
	private Button buttonPause;
	[SerializeField]
	private GameObject[] gameObjectPauseScreens;
	[SerializeField]
	private Button buttonPausetoPlay;
	[SerializeField]
	private Button buttonPausetoEnd;
	#endregion

	public bool DisablePause { get; set; }

	/// <summary>初期化</summary>
	void Start()
    {
		buttonPause.onClick.AddListener(onButtonPause);
		buttonPausetoPlay.onClick.AddListener(onResume);
		buttonPausetoPlay.AddTapSE();
		buttonPausetoEnd.onClick.AddListener(onFinish);
		buttonPausetoEnd.AddTapSE();
    }

	/// <summary>ポーズボタン押下処理</summary>
	private void onButtonPause()
	{
		// DisablePause is checked only here, so it blocks the pause button but not the
		// application-pause path in the base manager.
		if (DisablePause)
		{
			return;
		}
		manager.OnPause();

		TogglePauseScreen(true);

		SoundManager.Instance.PlaySE(SE.ButtonTap);
	}
	/// <summary>ポーズスクリーンのオブジェクトのActiveを修正</summary>
	public void TogglePauseScreen(bool isActive)
	{
		gameObjectPauseScreens.ForEach(o =>
		{
			o.SetActive(isActive);
		});
	}
	/// <summary>ポーズで再開ボタン押下処理</summary>
	private void onResume()
	{
		TogglePauseScreen(false);
		manager.OnUnPause();
	}
	/// <summary>ポーズで終了ボタン押下処理</summary>
	private void onFinish()
	{
		manager.OnPauseToGameEnd();
	}
}
