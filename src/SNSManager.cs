/*
 * Shares game events to Twitter. A card acquisition or a scenario clear first asks in a popup and
 * tweets only from the OK button. A live stage result is captured as a screenshot and shared
 * straight away. Every tweet text ends with the player code that getPlayerId builds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Donuts.Common;
using UnityEngine;

/// <summary>
/// SNS連携を管理するクラス
/// </summary>
public static class SNSManager {
    /// <summary>
    /// カードゲットツイート確認処理
    /// </summary>
    /// <param name="onClose">ツイート後の処理</param>
    public static void GetCardTwitterShare(CardMaster card, System.Action onClose) {
        //MessageID.RereCardGetTwitterConfirmMessageはペットの場合RereCardGetTwitterConfirmMessage_Petを参照する
        string message = MessageManager.GetMessage(MessageID.RereCardGetTwitterConfirmMessage, card.CardName);
        BasePopUp<SimplePopup>.CreateInstance((popup => {
            popup.AddTopInformation(message, 24);
            popup.AddButton(MessageID.ButtonLabelOK, () => {
                //カードゲットツイートURL
                string tweetWithText = MessageManager.GetMessage(MessageID.CardGetTwitterMessage,
                    card.RarityMaster.GetShortName(), card.CardName, getPlayerId());
                
                // The card image is taken from ResourceManager's download directory, so the tweet
                // attaches the card file stored locally.
                string filePath = SingletonMonoBehaviour<ResourceManager>.Instance.LocalFilePath + card.GetCardFileName();
                UniTwitter.Share(tweetWithText, filePath);
            });

            // onClose is attached to the popup's close event rather than to the OK button.
            popup.OnClose += onClose;
        }));
    }

    public static IEnumerator LiveStageResultShare(NetworkModel.Chart chart, System.Action callback)
    {
        // The old screenshot is deleted first; otherwise the wait loop below would find the
        // previous file at once and share a stale image.
        var filePath = Application.persistentDataPath + "/image.png";
        
        if (File.Exists(filePath)) {
            File.Delete(filePath);
        }

        // The touch effect is hidden so it stays out of the screenshot, and it is shown again
        // after sharing.
        TouchSwipeEffect.Instance.Hide();
        Application.CaptureScreenshot("image.png");

        // Polls once per frame until the capture exists at the path above; if it never appears,
        // the coroutine never ends and callback is never called.
        while (!File.Exists(filePath)) {
            yield return null;
        }

        // Normal charts use the Difficulty enum name of the chart's numeric difficulty.
        // Multi-panic charts replace it with the rule name looked up by the place id stored in the
        // player session.
        string difficultyString = ((Difficulty) chart.Master.Difficulty).ToString();
        //MEMO : マルチパニック時の処理を追加
        if (chart.Category == ChartCategory.MultiPanic)
        {
            int placeId = Player.Instance.GetSession<int>(SessionKey.LiveStagePlaceId);
            ExlivePanicRuleMaster panicRuleMaster = ExlivePanicRuleMaster.GetByPK(placeId);
            difficultyString = panicRuleMaster.Name;
        }

        UniTwitter.Share(MessageManager.GetMessage(MessageID.LiveStageResultTweetMessage, chart.MusicMaster.MusicName, difficultyString, getPlayerId()), filePath);
        TouchSwipeEffect.Instance.Show();
        callback();
    }

    /// <summary>
    /// シナリオクリアツイート確認処理
    /// </summary>
    /// <param name="episodeId">ツイート対象(Parse.StoryEpisodeのオブジェクト)のID</param>
    /// <param name="callback">ツイート後の処理</param>
    public static void ScenarioClearTwitterShare(int episodeId, System.Action callback = null)
    {
        var episode = StoryEpisodeMaster.GetByPK(episodeId);

        string message = MessageManager.GetMessage(MessageID.ScenarioClearTwitterConfirm, episode.Name);
        BasePopUp<SimplePopup>.CreateInstance((popup => {
            popup.AddTopInformation(message, 24);
            popup.AddButton(MessageID.ButtonLabelOK, () => {
                var tweet = MessageManager.GetMessage(MessageID.ScenarioClearTwitterMessage, episode.IdString, episode.Name, getPlayerId());
                // An empty file path is passed, so this tweet carries no image.
                UniTwitter.Share(tweet, string.Empty);
            });
            

            // The callback is optional here, so it is subscribed only when one is given.
            if (callback != null)
            {
                popup.OnClose += callback;
            }
            
        }));
    }

    private static string getPlayerId()
    {
        // Joins the localized player-id label and the user's code with no separator.
        return $"{MessageManager.GetMessage(MessageID.PlayerId)}{Player.Instance.UserStatus.userCode}";
    }
}
