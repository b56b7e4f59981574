/*
 * Runs the mail menu screen. SetData starts a clock that refreshes every half second and hands the
 * converted mail list to IngMailListManager. Show fades the background in and slides the phone up,
 * then fades in the phone light and plays the frame animation forward; that animation's trigger
 * event calls showList to open the list. Hide reverses this: the list hides first, then the light
 * fades and the phone slides back while the frame plays backward. The background fade-out then
 * moves the menu to HideY. InputBlocker is blocked at each stage and released by that stage's
 * callback or timer.
 */
using Donuts.Common;

namespace NetworkModel
{
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using uTools;
    using UnityEngine;
    using UnityEngine.Events;
    using UnityEngine.UI;

    /// <summary>
    /// メールのメニュー画面を制御
    /// </summary>
    public class IngMailSelectMenu : MenuBase
    {
        [SerializeField]
        ImageString time;
        const int TimeTextWidth = 30;
        bool isTimeWidthApplied;

        [SerializeField]
        IngMailListManager listManager;

        [SerializeField]
        uTweenPosition phonePosTween;

        [SerializeField]
        uTweenAlpha phoneLightAlphaTween;

        [SerializeField]
        Animation baseFrameAnime;

        [SerializeField]
        AnimationCallback baseFrameAnimeCallback;

        public IngMailListManager ListManager { get { return this.listManager; } }

        /// <summary>
        /// プレイヤーの持っているメール一覧から、リストマネージャーで利用するデータを作成する
        /// </summary>
        public void SetData(ResIngMailMain data, IngMailListManager.FilterCategory defaultCategory, long characterId = 0, bool isShowMenuList = false)
        {
            // Started on every call; the coroutine loops until StopAllCoroutines runs in Hide.
            StartCoroutine(this.startTimer());

            // カテゴリキャラ指定時にそのキャラのメールが無い場合はカテゴリAllを強制表示
            if (defaultCategory == IngMailListManager.FilterCategory.Character)
            {
                // Example: requesting character 5 when mail exists only for characters 3 and 4
                // switches to category All and forces the menu list to show.
                bool hasMail = data.mailList.Any(d => d.characterId == characterId);
                defaultCategory = (hasMail)
                    ? defaultCategory : IngMailListManager.FilterCategory.All;

                if (!hasMail && !isShowMenuList)
                    isShowMenuList = true;
            }

            // サーバーから返却される、プレイヤーの所有メール情報をメールリストで利用するデータに変換
            var list = data.mailList.Select(m => new IngMailListData(m)).ToList();

            // リストを作成
            this.listManager.MakeList(list, data.mailMax, defaultCategory, characterId, isShowMenuList);
        }

        public override void Show()
        {
            InputBlocker.Instance.Block();
            // Listeners are cleared first because Show and Hide share this tween's finish event. A
            // leftover Show handler would otherwise fire after the Hide slide.
            this.phonePosTween.onFinished.RemoveAllListeners();
            this.phonePosTween.onFinished.AddListener(() =>
            {
                this.phoneLightAlphaTween.FadeIn(() => InputBlocker.Instance.Release());
                this.baseFrameAnime.gameObject.SetActive(true);
                this.playBaseFrameAnimaton(false);
            });

            // 背景を適用
            outside.gameObject.SetActive(true);

            // The background fades from 0 to fadeAlpha over MoveTime. OnShow is raised when that
            // fade completes, independently of the phone tween.
            var fadeConfig = new CanvasRendererFadeConfig(0, this.fadeAlpha, MoveTime, this, () =>
            {
                if (OnShow != null)
                {
                    OnShow.Invoke();
                }
            });

            this.outside.image.canvasRenderer.FadeAlpha(fadeConfig);
            this.transform.SetPositionY(0);
            this.baseFrameAnime.gameObject.SetActive(false);
            this.phonePosTween.Replay(uTools.PlayDirection.Forward);
            AdvPlayer.CheckFirstView(12002);
        }

        public override void Hide()
        {
            InputBlocker.Instance.Block();
            this.phonePosTween.onFinished.RemoveAllListeners();
            this.phonePosTween.onFinished.AddListener(() =>
            {
                var fadeConfig = new CanvasRendererFadeConfig(this.fadeAlpha, 0, MoveTime, this, () =>
                {
                    InputBlocker.Instance.Release();
                    outside.gameObject.SetActive(false);
                    this.transform.SetPositionY(HideY);
                    if (OnHide != null)
                    {
                        OnHide.Invoke();
                    }
                });

                this.outside.image.canvasRenderer.FadeAlpha(fadeConfig);
            });

            this.listManager.Hide(() => {
                // Stops the clock coroutine before playBaseFrameAnimaton starts its own release
                // timer below. In the other order that timer would be stopped and its Release
                // would never run.
                this.StopAllCoroutines();
                this.phoneLightAlphaTween.FadeOut(() => {
                    // The phone slides back only after the light has faded. Its finish handler,
                    // set above, then fades the background out.
                    this.phonePosTween.Replay(PlayDirection.Reverse);
                });
                this.playBaseFrameAnimaton(true);
            });
        }

        void playBaseFrameAnimaton(bool isReverse)
        {
            if (!isReverse)
            {
                // showList is attached only for the forward run and detached for the reverse run,
                // so repeated Show calls do not stack subscriptions.
                this.baseFrameAnimeCallback.OnTrigger += this.showList;
            }
            else
            {
                this.baseFrameAnimeCallback.OnTrigger -= this.showList;
            }

            var length = 0.0f;
            foreach (AnimationState state in this.baseFrameAnime)
            {
                // Reverse playback starts at the clip's end with speed -1, so the frame closes
                // along the same curve it opened on.
                state.time = !isReverse ? 0.0f : this.baseFrameAnime.clip.length;
                state.speed = !isReverse ? 1.0f : -1.0f;
                // The last state's length sets how long input is blocked; for example, a 1.2
                // second clip blocks input for 1.2 seconds.
                length = state.length;
            }
            this.baseFrameAnime.PlayDefault();

            InputBlocker.Instance.Block();
            StartCoroutine(GameUtility.WaitSeconds(() => { InputBlocker.Instance.Release(); }, length));
        }

        void showList()
        {
            InputBlocker.Instance.Block();
            // Input stays blocked until the list manager reports that its show has finished.
            this.listManager.Show(() => InputBlocker.Instance.Release());
        }

        IEnumerator startTimer()
        {
            var currentTime = Donuts.Common.Utility.GetUnixTime();
            // The width shrinks only once, on the first SetData call.
            if (!this.isTimeWidthApplied)
            {
                this.time.Width -= TimeTextWidth;
                this.isTimeWidthApplied = true;
            }

            while (true)
            {
                // The Unix time is cast to int, then formatted as "HH:mm".
                this.time.SetText(GameUtility.UnixTimetoDateString((int)currentTime, "HH:mm").ToString());
                yield return new WaitForSeconds(0.5f);
                currentTime = Donuts.Common.Utility.GetUnixTime();
            }
        }
    }
}
