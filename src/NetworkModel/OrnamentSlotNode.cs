/*
 * Represents one ornament slot: it holds the current ornament and shows its icon. The slot is
 * selectable or locked depending on its position compared with the unlocked slot count.
 */
using Donuts.Common;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace NetworkModel
{
    public class OrnamentSlotNode : MonoBehaviour
    {
        private readonly LegoPopup.TextConfig PopupTextConfig = new LegoPopup.TextConfig(22, 1f, UnityEngine.TextAnchor.MiddleLeft);

        /// <summary>
        /// -1 marks an empty slot; OrnamentSlotManager relies on this to tell empty slots from
        /// occupied ones.
        /// </summary>
        public long UserOrnamentId { get { return (this.ornament != null) ? this.ornament.userOrnamentId : -1; } }

        [SerializeField]
        Button selectButton;

        [SerializeField]
        Button lockButton;

        [SerializeField]
        RawImage iconImage;

        OrnamentLimitInfomarion ornament;

        public virtual void Initialize(Action<OrnamentLimitInfomarion> onSelect = null)
        {
            this.selectButton.AddTapSE();
            this.selectButton.onClick.AddListener(() =>
            {
                if (onSelect != null)
                {
                    // Passes the ornament held at tap time, which is null for an empty slot.
                    onSelect(this.ornament);
                }
            });

            this.lockButton.AddTapSE();
            this.lockButton.onClick.AddListener(() =>
            {
                // A locked slot only shows the unlock conditions and changes nothing.
                LegoPopup.CreateInstance((popup) =>
                {
                    popup.UpdateTitle(MessageID.OrnamentSlotUnlockConditionTitle);
                    popup.AddText(MessageID.OrnamentSlotUnlockConditionHeader);
                    popup.AddText(MessageID.OrnamentSlotUnlockConditionBody, this.PopupTextConfig);
                    popup.AddButton("OK", null);
                });
            });
        }

        public virtual void SetData(long slotNum, OrnamentLimitInfomarion ornament = null, long slotPosition = -1)
        {
            this.ornament = ornament;

            // Example: with 3 slots unlocked, positions 0 to 2 are open and 3 or more are locked.
            // The default of -1 is never locked.
            var isLock = (slotPosition >= slotNum);
            
            this.lockButton.gameObject.SetActive(isLock);
            
            if (this.selectButton != null)
            {
                this.selectButton.interactable = !isLock;
                this.selectButton.enabled = !isLock;
                this.selectButton.name = "OrnamentSlot" + slotPosition;
            }

            // The icon shows only when there is an ornament; its texture arrives asynchronously
            // through the load callback.
            this.iconImage.enabled = (ornament != null);
            if (this.iconImage.enabled)
            {
                var fileName = ornament.Master.GetImageFileName();
                ResourceManager.Instance.LoadTexture(fileName, t => {
                    this.iconImage.texture = t;
                });
            }
        }
    }
}
