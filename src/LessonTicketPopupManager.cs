/*
 * Drives the lesson ticket popup. It shows a held or none message and the current ticket count.
 * Each node gets one of the two ticket item ids and a callback that refreshes this display before
 * calling the caller's onRecovery.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using NetworkModel;

public class LessonTicketPopupManager : MonoBehaviour
{
    [SerializeField]
    private Text warning;

    [SerializeField]
    private Text numText;

    [SerializeField]
    private LessonTicketPanel ticketPanel;

    [SerializeField]
    private LessonTicketNode[] ticketNodes;

    /// <summary>
    /// 表示出来るレッスンチケットのIDリスト。
    /// </summary>
    private readonly int[] LessonTicketIds = {
        (int)ItemID.LessonTicket1,
        (int)ItemID.LessonTicket3
    };

    public void Initialize(Action onRecovery)
    {
        updateContent();

        for(int i = 0; i < ticketNodes.Length; i++) {
            // Node i gets id i, so the nodes are expected in the same order as LessonTicketIds:
            // LessonTicket1 first, then LessonTicket3.
            int itemId = LessonTicketIds[i];
            ticketNodes[i].Initialize(itemId, () => {
                // The message, panel and count are refreshed before the caller's onRecovery runs.
                updateContent();
                onRecovery();
            });
        }
    }

    /// <summary>
    /// LessonTicketの数表示更新処理。
    /// </summary>
    private void updateContent()
    {
        // Any positive ticket count selects the "have" message; zero selects the "none" message.
        bool hasLessonTicket = Player.Instance.LessonTicketNum > 0;
        MessageID messageId = hasLessonTicket ? MessageID.HaveLessonTicket : MessageID.NoLessonTicket;
        warning.text = MessageManager.GetMessage(messageId);

        ticketPanel.UpdateTicket();
        numText.text = Player.Instance.LessonTicketNum.ToString();
    }
}
