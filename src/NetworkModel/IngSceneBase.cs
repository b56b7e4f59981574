/*
 * Base class for scenes that offer lessons. initializeForLesson stores the training data and
 * ticket count and wires the ticket panel so a tap opens the ticket popup. The lesson select popup
 * is kept in selectPopup while it is open. A ticket change made through the ticket popup therefore
 * refreshes both the scene's panel and the panel inside the select popup.
 */
using Donuts;
using Donuts.Common;
using UnityEngine;

namespace NetworkModel
{
    public class IngSceneBase : SceneBase
    {
        [SerializeField]
        LessonTicketPanel ticketPanel;

        PrivateLessonSelect selectPopup;
        NetworkModel.Training[] datas;

        protected void initializeForLesson(NetworkModel.Training[] datas, int ticketNum)
        {
            this.datas = datas;
            Player.Instance.LessonTicketNum = ticketNum;
            // The ticket count is stored on Player before the panel initializes, because
            // UpdateTicket reads it from there.
            this.ticketPanel.Initialize(() => this.ShowLessonTicketPopup(null));
        }

        public void ShowLessonTicketPopup(System.Action onShow = null)
        {
            BasePopUp<LessonTicketPopup>.CreateInstance((popup) => {
                if (onShow != null)
                {
                    popup.OnShow += () => onShow();
                }
                var component = popup.GetComponentInChildren<LessonTicketPopupManager>();
                component.Initialize(() => {
                    this.ticketPanel.UpdateTicket();
                    if (this.selectPopup != null)
                    {
                        this.selectPopup.TicketPanel.UpdateTicket();
                    }
                });

                popup.Show();
            });
        }

        public void ShowLessonSelectPopup(IngCharacter character)
        {
            BasePopUp<PrivateLessonSelectPopup>.CreateInstance((popup) => {
                this.selectPopup = popup.GetComponentInChildren<PrivateLessonSelect>();
                var queue = new TaskQueue();
                this.selectPopup.SetData(this.datas, character, queue, () => this.ShowLessonTicketPopup(null));
                // Cleared on close, so later ticket updates skip the closed popup's panel.
                popup.OnClose += () => this.selectPopup = null;

                // Show is queued after SetData has had the queue, and the queue is started last.
                queue.Enqueue(() => popup.Show());
                queue.Start();
            });
        }

        protected void showSlotReleasePopup(ResIngBase res)
        {
            // A non-null but empty list still opens the popup.
            if (res.slotReleaseIdList != null)
            {
                BasePopUp<OrnamentSlotReleasePopup>.CreateInstance((popup) =>
                {
                    popup.SetData(res.slotReleaseIdList);
                    popup.Show();
                });
            }
        }
    }
}
