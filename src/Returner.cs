/*
 * Shared back and my-page buttons. Initialize wires their handlers, and the Activate methods show
 * a button, start its tween and set interactable, which is off throughout the tutorial. Back
 * raises OnBackButtonTapped when it has subscribers and otherwise calls SceneManager.Back.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Donuts.Common;

/// <summary>
/// シーン直下に設置しているReturnerはどこにあっても移動しない仕様
/// LoadSceneの返り値によってonComplete、onSwitchなどの発火条件が変わってくる
/// ＊I/Oはシーン切替後の処理になっているため、入出力が同じオブジェクト上にあるとめんどくさいよ
/// ＊</ SceneLoadData > がないSceneは遷移先が決定的になるよ
/// </summary>
public class Returner : SingletonMonoBehaviour<Returner>
{
    public event Action OnBackButtonTapped;

    [SerializeField] private Tween backButton;

    [SerializeField] private Tween myPageButton;


    public void Initialize()
    {
        var backButtonComponent = backButton.GetComponent<CanvasButton>();
        backButtonComponent.SetType(MessageID.ButtonLabelBack);
        // Each Initialize call adds another handler, so it belongs once per instance.
        backButtonComponent.ButtonTapped += () =>
        {
            //バックボタンが押された通知
            if (OnBackButtonTapped != null) OnBackButtonTapped();
            else SingletonMonoBehaviour<SceneManager>.Instance.Back();
        };

        var myPageButtonComponent = myPageButton.GetComponent<Button>();
        myPageButtonComponent.AddTapSE();
        myPageButtonComponent.onClick.AddListener(() => SingletonMonoBehaviour<SceneManager>.Instance.LoadScene(Scene.MyPage));
    }

    public void ActivateMyPageButton()
    {
        // My-page stays disabled while the player session has DisableMypageButton.
        activateButton(myPageButton, !Player.Instance.HasSession(SessionKey.DisableMypageButton));
    }

    public void ActivateBackButton()
    {
        activateButton(backButton);
    }

    private void activateButton(Tween button, bool interactable = true)
    {
        button.gameObject.SetActive(true);
        button.StartTween();
        button.GetComponent<Button>().interactable = interactable && !TutorialManager.Instance.InTutorial;
    }
    // レア当てゲームでのReset時に呼ぶ
    public void Deactivate()
    {
        myPageButton.gameObject.SetActive(false);
        backButton.gameObject.SetActive(false);
    }

    public void ResetBackAction()
    {
        // Removes every subscriber, so back returns to SceneManager.Back.
        OnBackButtonTapped = null;
    }
}
