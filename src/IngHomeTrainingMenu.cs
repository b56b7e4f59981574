/*
 * Controls the home's left menu. The menu button, background and mail menu all call ToggleButtons,
 * which opens or closes based on whether the background is active. Opening activates the character
 * list, ornament button, mail menu and background, then plays the show animation and info bar
 * forward and fades the background in. Closing plays them backwards; when the fade ends, the
 * background is hidden, and after one animation length the menus are hidden too. The ornament
 * button closes the menu and opens a popup whose update raises OnUpdateOrnament.
 */
using Donuts;
using Donuts.Common;
using Donuts.Network;
using System;
using UnityEngine;
using UnityEngine.UI;
using uTools;

/// <summary>
/// ING訓練メニュー(ホーム画面左コンクリブロック部分かつ、色々気になる部分)
/// </summary>
public class IngHomeTrainingMenu : MonoBehaviour
{
    [SerializeField]
    Button outside;

    [SerializeField]
    uTools.uTweenAlpha outsideTween;

    [SerializeField]
    Button menuButton;

    [SerializeField]
    IngHomeCharacterListMenu charListMenu;

    [SerializeField]
    Button ornamentButton;

    [SerializeField]
    IngHomeMailMenu mailMenu;
    
    [SerializeField]
    Animation showAnime;

    /// <summary>
    /// Read from the show animation's states in Initialize; with several states, the last one wins.
    /// </summary>
    float animationLength;

    public event System.Action OnUpdateOrnament = default(System.Action);
    
    public IngHomeCharacterListMenu CharacterListMenu
    {
        get
        {
            return charListMenu;
        }
    }

    public void Initialize(NetworkModel.ResIngHomeMain res)
    {
        menuButton.onClick.AddListener(() =>
        {
            // Plays the cancel sound when the menu is open (background active) and the tap sound
            // when it is closed.
            SoundManager.Instance.PlaySE(outside.gameObject.activeSelf ? SE.ButtonCancel : SE.ButtonTap);
            ToggleButtons(false);
        });

        outside.AddCancelSE();
        outside.onClick.AddListener(() =>
        {
            ToggleButtons(false);
        });

        mailMenu.Initialize(res, () =>
        {
            ToggleButtons(false);
        });

        charListMenu.Initialize(res);

        ornamentButton.AddTapSE();
        ornamentButton.onClick.AddListener(() =>
        {
            this.ToggleButtons(false);

            BasePopUp<OrnamentSelectPopup>.CreateInstance((popup) =>
            {
                popup.SetDataForSelling(() =>
                {
                    if (OnUpdateOrnament != null)
                    {
                        OnUpdateOrnament();
                    }
                });
                popup.Show();
            }, PopUpAlphaType.Light);
        });

        foreach (AnimationState state in showAnime)
        {
            // HACK 開始時と終了時の間隔が空くので、下部ボタンのアニメーション処理を待たずに、
            // ホーム画面反映のアニメーションが終わったら次の処理に移るよう、
            // こっそりアニメーション時間を計っておく
            animationLength = state.length;
        }
    }

    /// <summary>
    /// メニューボタンが押された際のアニメーションを切り替える（下部情報バーも同時）
    /// </summary>
    public void ToggleButtons(bool isSkipAnimation)
    {
        // Cancels any delayed disable left by an earlier close, so a quick reopen is not hidden by
        // it.
        StopAllCoroutines();

        // The background's active state serves as the open flag, so each call flips it.
        bool isShow = !outside.gameObject.activeSelf;

        // All parts are activated in both directions so they stay visible while animating closed.
        charListMenu.gameObject.SetActive(true);
        ornamentButton.gameObject.SetActive(true);
        mailMenu.gameObject.SetActive(true);
        outside.gameObject.SetActive(true);

        var direction = isShow ? PlayDirection.Forward : PlayDirection.Reverse;

        charListMenu.ToggleInfoBar(direction, isSkipAnimation);
        playAnimaton(!isShow, isSkipAnimation);

        var disableMenus = new Action(() =>
        {
            charListMenu.gameObject.SetActive(false);
            ornamentButton.gameObject.SetActive(false);
            mailMenu.gameObject.SetActive(false);
        });

        outside.interactable = isShow;

        // Clears the previous toggle's finish callback so only this toggle's callback runs.
        outsideTween.onFinished.RemoveAllListeners();

        if (isSkipAnimation)
        {
            outside.gameObject.SetActive(isShow);
            // Snaps the tween alpha to its end value instead of fading.
            outsideTween.alpha = isShow ? outsideTween.to : outsideTween.from;

            if (!isShow)
            {
                disableMenus();
            }
        }
        else
        {
            // 見栄えの為だけでなく、穴抜け関連のクリックをオブジェクト最背面で食うための処理なので、
            // HideSidePanelにはしていない
            outsideTween.onFinished.AddListener(() =>
            {
                if (!isShow)
                {
                    outside.gameObject.SetActive(false);

                    // コンテンツ起動中にinactiveにするとFinallyExceptionを吐く
                    // StartCoroutineはひとつなぎの処理終了後に止まるようなので、問題ない
                    StartCoroutine(GameUtility.WaitSeconds(disableMenus, animationLength));
                }
            });

            outsideTween.Play(direction);
        }
    }
    
    void playAnimaton(bool isReverse, bool isSkip = false)
    {
        foreach (AnimationState state in showAnime)
        {
            state.time = isReverse ? showAnime.clip.length : 0;
            state.speed = isReverse ? -1 : 1;

            if (isSkip)
            {
                // When skipping, the state jumps straight to its end: 1 when opening, 0 when
                // closing.
                state.normalizedTime = isReverse ? 0 : 1f;
            }
        }

        showAnime.PlayDefault();
    }
}
