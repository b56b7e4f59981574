/*
 * Cycles a menu button through three states: WindowOpen, then MenuOpen, which reveals the control
 * buttons, then AllClose, which hides the text area, text and buttons and calls onCloseAll, then
 * back to WindowOpen through OpenTextWindow. The menu button sprite follows the state. Initialize
 * must be called with a non-null callback before the first tap, and TextWindowOpenCallback must be
 * set before the window is opened.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// アドベンチャーパートのスキップボタン/早送りボタンなどを管理するクラス
/// </summary>
public class AdvControlButtonManager : MonoBehaviour {
    public enum MenuButtonState {
        WindowOpen,
        MenuOpen,
        AllClose
    }

    public enum Buttons {
        Skip,         //演出スキップボタン
        FastForward,  //早送りボタン
        Auto,         //オートボタン
        Log,          //ログボタン
    }

    /// <summary>
    /// 演出スキップボタン
    /// </summary>
    public Button SkipButton { get { return buttons[(int)Buttons.Skip]; } }
    /// <summary>
    /// 早送りボタン
    /// </summary>
    public Button FastForwardButton { get { return buttons[(int)Buttons.FastForward]; } }
    /// <summary>
    /// オートボタン
    /// </summary>
    public Button AutoButton { get { return buttons[(int)Buttons.Auto]; } }
    /// <summary>
    /// ログボタン
    /// </summary>
    public Button LogButton { get { return buttons[(int)Buttons.Log]; } }
    /// <summary>
    /// メニュー開閉ボタン
    /// </summary>
    public Button MenuButton { get { return menuButton; } }
    

    /// <summary>
    /// テキストウィンドウが開くときに呼ばれるコールバック
    /// </summary>
    public Action TextWindowOpenCallback;

    [SerializeField]
    private GameObject textArea;
    [SerializeField]
    private GameObject text;
    [SerializeField]
    private Button menuButton;
    [SerializeField]
    private List<Button> buttons;
    /// <summary>
    /// Indexed by MenuButtonState, so it needs three sprites in WindowOpen, MenuOpen, AllClose
    /// order.
    /// </summary>
    [SerializeField]
    private Sprite[] sprites;
    private Action onCloseAll;
    /// <summary>
    /// Starts as WindowOpen, the enum's first value, until changeState runs.
    /// </summary>
    private MenuButtonState state;

    public void Initialize(Action onCloseAll) {
        buttons.ForEach(b => b.AddTapSE());
        menuButton.AddTapSE();

        menuButton.onClick.AddListener(toggleMenuButton);
        this.onCloseAll = onCloseAll;
    }

    /// <summary>
    /// メニューボタンの処理アクセサ
    /// </summary>
    private void toggleMenuButton() {
        switch (state) {
            case MenuButtonState.WindowOpen:
                changeState(MenuButtonState.MenuOpen);
                buttons.ForEach(b => b.gameObject.SetActive(true));
                break;

            case MenuButtonState.MenuOpen:
                changeState(MenuButtonState.AllClose);
                textArea.SetActive(false);
                text.SetActive(false);
                buttons.ForEach(b => b.gameObject.SetActive(false));
                onCloseAll();
                break;

            case MenuButtonState.AllClose:
                OpenTextWindow();
                break;
        }
    }

    /// <summary>
    /// 状態をトランジションさせる
    /// </summary>
    /// <param name="newState"></param>
    private void changeState(MenuButtonState newState) {
        state = newState;
        menuButton.image.sprite = sprites[(int)state];
    }

    /// <summary>
    /// テキストウィンドウを開く
    /// </summary>
    public void OpenTextWindow() {
        changeState(MenuButtonState.WindowOpen);
        textArea.SetActive(true);
        text.SetActive(true);
        // Called without a null check, so it must be assigned first.
        TextWindowOpenCallback();
    }

    public bool IsClosed { get { return state == MenuButtonState.AllClose; } }

    /// <summary>
    /// Shows or hides everything without changing state, so the menu resumes where it left off.
    /// </summary>
    public void Toggle(bool isActive) {
        gameObject.SetActive(isActive);
        text.gameObject.SetActive(isActive);
        textArea.gameObject.SetActive(isActive);
    }
}
