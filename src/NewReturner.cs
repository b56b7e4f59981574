/*
 * Per-scene navigation buttons set up in Awake from inspector flags. Back and my-page appear only
 * when enabled and either outside the tutorial or allowed in it. The in-game home button ignores
 * the tutorial and has a lock overlay. Back runs a replaceable backAction, which defaults to
 * SceneManager.Back and can be swapped for one tap through SetBackAction.
 */
using Donuts.Common;
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// コンテンツ側が使用するNewReturnerの処理
/// Contentで使用するものは応急処置で作っているだけです
/// </summary>
public class NewReturner : MonoBehaviour
{
    [SerializeField] private Button backButton;
    [SerializeField] private bool showBackButton;
    [SerializeField] private bool showBackButtonInTutorial;
    [SerializeField] private Button myPageButton;
    [SerializeField] private bool showMyPageButton;
    [SerializeField] private bool showMyPageButtonInTutorial;
    [SerializeField] private Button ingHomeButton;
    [SerializeField] private Button ingHomeLockButton;
    [SerializeField] private bool showIngHomeButton;


    /// <summary>
    /// ゼルダにあった、バックボタンの位置どうしてる問題の解消
    /// </summary>
    public Vector2 BackButtonPosition
    {
        // World position, with z dropped by the Vector2 conversion.
        get { return backButton.transform.position; }
    }

    private Action backAction = () => SingletonMonoBehaviour<SceneManager>.Instance.Back();

    private void Awake()
    {
        if (showBackButton)
        {
            if (!TutorialManager.Instance.InTutorial || showBackButtonInTutorial)
            {
                backButton.gameObject.SetActive(true);
                // The lambda reads backAction at click time, so later swaps apply without
                // re-registering.
                backButton.onClick.AddListener(() => backAction());
                backButton.AddCancelSE();
            }
        }

        if (showMyPageButton)
        {
            if (!TutorialManager.Instance.InTutorial || showMyPageButtonInTutorial)
            {
                myPageButton.gameObject.SetActive(true);
                myPageButton.onClick.AddListener(() => SingletonMonoBehaviour<SceneManager>.Instance.LoadScene(Scene.MyPage));
                myPageButton.AddTapSE();
                // Shown but not interactable while the player session has DisableMypageButton.
                myPageButton.interactable = !Player.Instance.HasSession(SessionKey.DisableMypageButton);
            }
        }

        if (showIngHomeButton)
        {
            ingHomeButton.gameObject.SetActive(true);
            ingHomeButton.onClick.AddListener(() => SingletonMonoBehaviour<SceneManager>.Instance.LoadScene(Scene.IngHome));
            ingHomeButton.AddTapSE();
            // The lock overlay stays active unless the OpenIng session flag is true, missing
            // counting as false; tapping it shows the open condition.
            ingHomeLockButton.gameObject.SetActive(!Player.Instance.GetSession<bool>(SessionKey.OpenIng, false));
            ingHomeLockButton.onClick.AddListener(() => SimplePopup.OkMessageWindow(MessageID.IngOpenCondition));
            ingHomeLockButton.AddTapSE();
        }
    }

    /// <summary>
    /// この処理は、バックボタンを非表示にしておいてそれを任意のタイミングで表示できるようにするために追加された機能。
    /// なのでこのActivate～をつけているボタンは
    /// 常に表示するか、処理内で表示非表示処理を記載してください
    /// </summary>
    public void ToggleBackButton()
    {
        backButton.gameObject.SetActive(!backButton.gameObject.activeSelf);
    }

    /// <summary>
    /// callBackで表示するとかならずこれを使わなきゃいけないので
    /// バックボタン処理変更用を用意
    /// 1度変更したら変更したボタン処理が消えるまで変更したままです
    /// 再度書き換える場合は一度ResetBackActionで戻してから変更処理を実行してください
    /// </summary>
    public void SetBackAction(Action action)
    {
        var previousAction = backAction;

        // One-shot: the wrapper runs action and then restores the previous handler. Calling this
        // twice nests, so the second tap runs the first replacement.
        backAction = () =>
        {
            action();
            backAction = previousAction;
        };
    }

    /// <summary>
    /// 本来の戻るに戻します
    /// </summary>
    public void ResetBackAction()
    {
        // Discards any pending one-shot handler, including nested ones.
        backAction = () => SingletonMonoBehaviour<SceneManager>.Instance.Back();
    }
}
