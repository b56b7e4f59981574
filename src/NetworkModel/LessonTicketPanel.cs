/*
 * Shows the player's lesson ticket count as icons and forwards taps on its button to the given
 * action.
 */
using Donuts.Common;
using UnityEngine;
using UnityEngine.UI;
using System;

namespace NetworkModel
{
    public class LessonTicketPanel : MonoBehaviour
    {
        [SerializeField]
        Image[] icons;

        [SerializeField]
        Button button;

        [SerializeField]
        Sprite ticketSprite;

        public void Initialize(Action onTap)
        {
            this.button.AddTapSE();
            this.button.onClick.AddListener(() => onTap());
            UpdateTicket();
        }

        public void UpdateTicket()
        {
            for (var n = 0; n < Player.Instance.LessonTicketNum; n++)
            {
                // Example: 3 tickets with 5 icons sets icons 0 to 2. With 7 tickets the index is
                // clamped, so the last icon is set repeatedly. Icons beyond the count are not
                // touched.
                var index = Mathf.Min(n, this.icons.Length - 1);
                this.icons[index].sprite = this.ticketSprite;
            }
        }
    }
}
