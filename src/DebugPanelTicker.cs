/*
 * Shows ticker messages from the debug panel: either the typed text with an optional icon loaded
 * by file name, or a random message with a random character's mail icon.
 */
using System;
using System.Linq;
using UnityEngine;
using Mellarix.Models;
using Mellarix.Network;
using UnityEngine.UI;
using Entity = Mellarix.Models;
using UnityEngine.SceneManagement;

public class DebugPanelTicker : MonoBehaviour
{
    [SerializeField]
    private InputField messageText;
    [SerializeField]
    private InputField iconFileNameText;

    public void Show()
    {
        if (!string.IsNullOrEmpty(this.iconFileNameText.text))
        {
            // The texture loads asynchronously, so the message text is read when the callback
            // runs, not when Show was called.
            Donuts.Common.SingletonMonoBehaviour<ResourceManager>.Instance.LoadTexture(iconFileNameText.text, (t) =>
            {
                Ticker.ShowMessage(this.messageText.text, t);
            });
        }
        else
        {
            Ticker.ShowMessage(this.messageText.text);
        }
    }

    public void ShowRandom()
    {
        // Ordering by fresh Guids shuffles the values, so First picks one at random; it throws on
        // an empty sequence.
        var messageID = GameUtility.GetEnumValues<MessageID>().OrderBy(_ => Guid.NewGuid()).First();
        var message = MessageManager.GetRawMessage(messageID);

        var character = MasterBase<CharacterMaster>.Load().OrderBy(_=>Guid.NewGuid()).First();
        if (character.SegmentId == 1)
        {
            // D3 pads the id to three digits, so id 7 gives mail_icon_007.png.
            var mailIcon = string.Format("mail_icon_{0:D3}.png", character.CharacterId);
            Donuts.Common.SingletonMonoBehaviour<ResourceManager>.Instance.LoadTexture(mailIcon, (t) =>
            {
                Ticker.ShowMessage(message, t);
            });
        }
        else
        {
            Ticker.ShowMessage(message);
        }
    }
}
