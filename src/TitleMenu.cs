/*
 * Backs the title menu. SetButton enables and wires buttons based on the manager's IsNew, a stored
 * tutorial value and which resource files exist. Popups chain into TitleManager: a new game needs
 * two confirmations before ConnectNew. Inheritance offers the SNS menu or an ID/password form that
 * feeds ConnectInherit. Repair resets the resource revision and calls StartGame. Movie playback
 * pauses sound around the player.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Donuts;
using Donuts.Common;

public class TitleMenu : MenuBase
{
    [SerializeField]
    private TitleManager manager;

    [SerializeField]
    private Sprite inheritPopupTitle;

    [SerializeField]
    private Button newButton;
    [SerializeField]
    private Button inheritButton;
    [SerializeField]
    private Button repairResourcesButton;
    [SerializeField]
    private Button creditButton;
    [SerializeField]
    private Button playMovieButton;
    [SerializeField]
    private MenuBase SNSMenu;

    /// <summary>
    /// Inheritance is always wired, but new game and repair only for a returning install. New game
    /// also needs the stored tutorialCharacter value to equal 40, which TitleManager writes on
    /// setup and login.
    /// </summary>
    public void SetButton()
    {
        inheritButton.onClick.AddListener(showInheritPopup);
        inheritButton.AddTapSE();

        if (!manager.IsNew)
        {
            // 初回起動ではなかったら
            var tutorialRev = PlayerPrefs.GetInt("tutorialCharacter");
            newButton.interactable = tutorialRev == 40;
            newButton.onClick.AddListener(showNewPopup);
            newButton.AddTapSE();

            repairResourcesButton.interactable = true;
            repairResourcesButton.onClick.AddListener(showRepairResourcePopup);
            repairResourcesButton.AddTapSE();
        }

        // クレジット
        if (SingletonMonoBehaviour<ResourceManager>.Instance.FileExists("credit.txt"))
        {
            creditButton.interactable = true;
            creditButton.onClick.AddListener(() =>
            {
                SingletonMonoBehaviour<SceneManager>.Instance.LoadScene(Scene.Credit, hasInterval: false, forceReload: false);
            });
            creditButton.AddTapSE();
        }

        // 動画再生ボタン
        if (SingletonMonoBehaviour<ResourceManager>.Instance.FileExists("movie.mp4"))
        {
            playMovieButton.interactable = true;
            playMovieButton.onClick.AddListener(() =>
            {
                StartCoroutine(playMovie());
            });
            playMovieButton.AddTapSE();
        }
    }

    private void showNewPopup()
    {
        BasePopUp<SimplePopup>.CreateInstance((popup) =>
        {
            popup.AddTitle(null);
            popup.AddTopInformation(MessageID.StartNewGame);
            popup.AddBottomInformation(MessageID.StartNewGameWarning, TextAnchor.MiddleLeft);
            // Yes leads to a second confirmation rather than straight to ConnectNew.
            popup.AddButton(MessageID.ButtonLabelYes, showNewConfirmPopup, MessageID.ButtonLabelNo, null);
        }, PopUpAlphaType.Light);
    }

    private void showNewConfirmPopup()
    {
        BasePopUp<SimplePopup>.CreateInstance((popup) =>
        {
            popup.AddTitle(null);
            popup.AddTopInformation(MessageID.LastConfirm);
            popup.AddBottomInformation(MessageID.StartNewGameWarning, TextAnchor.MiddleLeft);
            popup.AddButton(MessageID.ButtonLabelYes, manager.ConnectNew, MessageID.ButtonLabelNo, null);
        }, PopUpAlphaType.Light);
    }

    private void showInheritPopup()
    {
        BasePopUp<LegoPopup>.CreateInstance((popup) =>
        {
            popup.UpdateTitle(MessageID.InheritTitle);
            popup.AddText(MessageID.InheritWarning);
            popup.AddButton(MessageID.ButtonLabelSns, () =>
            {
                SNSMenu.Show();
            }, SE.ButtonTap);
            popup.AddButton(MessageID.ButtonLabelIdPassword, showInheritInputPopup, SE.ButtonTap);
            popup.AddButton(MessageID.ButtonLabelCancel, null, SE.ButtonTap);
        }, PopUpAlphaType.Light);
    }

    private void showInheritInputPopup()
    {
        BasePopUp<SimplePopup>.CreateInstance((popup) =>
        {
            popup.AddTitle(inheritPopupTitle);
            popup.AddTopInformation(MessageID.InheritInfo);
            popup.AddInheritInputArea();
            popup.AddButton(MessageID.ButtonLabelDecide, () =>
            {
                // The first input field is sent as the ID, the second as the password.
                manager.ConnectInherit(popup.InputTexts[0], popup.InputTexts[1]);
            }, MessageID.ButtonLabelCancel, null, true);
        }, PopUpAlphaType.Light);
    }

    private void showRepairResourcePopup()
    {
        BasePopUp<SimplePopup>.CreateInstance((popup) =>
        {
            popup.AddTitle(null);
            popup.AddTopInformation(MessageID.RepairResourcesConfirm);
            // Resetting Revision to 0 makes StartGame skip its missing-file check and force a
            // fresh asset-bundle update.
            popup.AddButton(MessageID.ButtonLabelYes, () =>
            {
                // アセットバンドル手動更新
                SingletonMonoBehaviour<ResourceManager>.Instance.Revision = 0;
                manager.StartGame();
            }, MessageID.ButtonLabelNo, null);
        }, PopUpAlphaType.Light);
    }

    private IEnumerator playMovie()
    {
        // Input is blocked for one second before playback starts.
        InputBlocker.Instance.Block();
        yield return new WaitForSeconds(1.0f);
        InputBlocker.Instance.Release();

        // バックグラウンド動画再生時にAPP落ちる //
        SoundManager.Instance.Pause();
        GameUtility.PlayMovie("movie.mp4");
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        SoundManager.Instance.Unpause();
    }
}
