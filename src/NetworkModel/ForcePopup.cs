/*
 * Holds a popup sent by the server and shows it. ShowPopup queues an optional texture load, then
 * queues the popup build on the same TaskQueue, so the build closure can read the texture the load
 * callback stored. The popup's image and its button share one callback: it moves to sceneName when
 * that is set, or else opens url in the web view. BeginnerMission is a plain pair of server
 * fields.
 */
using System;
using Donuts.Datas;
using Donuts.Resource;
using UnityEngine;

namespace NetworkModel
{
    /// <summary>
    /// 強制ポップアップ情報
    /// </summary>
    public class ForcePopup
    {
        /// <summary>タイトル </summary>
        [JsonField]
        public string title { get; private set; }
        /// <summary>説明文</summary>
        [JsonField]
        public string description { get; private set; }
        /// <summary>画像パス</summary>
        [JsonField]
        public string imgPath { get; private set; }
        /// <summary>遷移シーン名</summary>
        [JsonField]
        public string sceneName { get; private set; }
        /// <summary>遷移先URL</summary>
        [JsonField]
        public string url { get; private set; }
        /// <summary>遷移ボタンのラベル</summary>
        [JsonField]
        public string label { get; private set; }

        public void ShowPopup(Action onClose = null)
        {
            var task = new TaskQueue();
            // Written by the load callback. It stays null when imgPath is empty or the load gives
            // nothing, and then no image is added.
            Texture2D texture = null;

            if (!string.IsNullOrEmpty(imgPath))
            {
                task.EnqueueLoadTexture(imgPath, (tex) => texture = tex);
            }

            task.Enqueue(() =>
            {
                BasePopUp<LegoPopup>.CreateInstance(popup =>
                {
                    Action addImageCallback = () =>
                    {
                        if (!string.IsNullOrEmpty(sceneName))
                        {
                            // onClose is detached before the scene change, so the caller's close
                            // handler is not run on this path. The url path leaves it attached.
                            popup.OnClose -= onClose;
                            ServerCallbackAnalyzer.Analyze("sceneto", sceneName);
                        }
                        else if (!string.IsNullOrEmpty(url))
                        {
                            WebViewManager.Instance.Open(url, string.Empty);
                        }
                    };

                    popup.UpdateTitle(title);
                    if (texture != null)
                    {
                        // The image gets the same callback as the button, so tapping either one
                        // leads to the same scene or URL.
                        popup.AddImage(texture.ToSprite(), addImageCallback);
                    }
                    popup.AddText(description);
                    popup.AddButton(label, addImageCallback, SE.ButtonTap);
                    popup.OnClose += onClose;
                }, PopUpAlphaType.Light);
            });

            task.Start();
        }
    }

    public class BeginnerMission
    {
        [JsonField]
        public long missionId { get; private set; }
        [JsonField]
        public long achievementNum { get; private set; }
    }
}
