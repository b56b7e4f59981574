/*
 * Manages a row of ornament slots. CreateSlots clones the template node once per server-defined
 * slot count. SetData gives each slot its ornament by slot position and its locked state from the
 * unlocked count. Tapping a slot opens a detail popup whose attach and detach callbacks go through
 * reloadSlotData. That method clears the slot the ornament left, refills the new slot for this
 * character and raises OnReload.
 */
using Donuts.Common;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace NetworkModel
{
    public class OrnamentSlotManager : MonoBehaviour
    {
        [SerializeField]
        OrnamentSlotNode nodeBase;

        [SerializeField]
        UnityEngine.UI.ScrollRect scrollRect;

        List<OrnamentSlotNode> nodeList = new List<OrnamentSlotNode>();

        public long CharacterId { get; private set; }
        public long TotalSlotNum { get; private set; }

        public void CreateSlots()
        {
            // Must run before SetData, which only fills nodes that already exist.
            var slotNum = (int)ServerConstKey.MaxOrnamentSlotNum.GetValue();
            
            for (int i = 0; i < slotNum; ++i)
            {
                var node = Instantiate(this.nodeBase);
                node.transform.SetParent(this.nodeBase.transform.parent);
                node.gameObject.SetActive(true);

                // j copies i so each click handler keeps its own slot index. Capturing i directly
                // would give every handler slotNum, the loop variable's final value.
                var j = i;
                node.Initialize(
                    (data) => {
                        this.showOrnamentDetailPopup(data, node.UserOrnamentId, j);
                    });

                this.nodeList.Add(node);
            }
        }

        public void SetData(OrnamentLimitInfomarion[] ornaments, long targetCharacterId, long slotNum)
        {
            this.CharacterId = targetCharacterId;
            this.TotalSlotNum = slotNum;

            for (int index = 0; index < this.nodeList.Count; ++index)
            {
                // Slots with no matching ornament get null and show as empty.
                var ornament = ornaments.FirstOrDefault(o => o.slotPosition == index);
                this.nodeList[index].SetData(slotNum, ornament, index);
            }
        }

        void showOrnamentDetailPopup(OrnamentLimitInfomarion ornament, long slotUserOrnamentId, long slotPos)
        {
            BasePopUp<OrnamentDetailPopup>.CreateInstance((popup) =>
            {
                var component = popup.GetComponentInChildren<OrnamentDetail>();

                // An occupied slot (any id other than the -1 that UserOrnamentId returns for an
                // empty slot) passes this character's id; an empty slot passes 0.
                var targetCharacterId = (slotUserOrnamentId != -1) ? this.CharacterId : 0;

                component.OnDetach += (updatedOrnament) => {
                    // Passing character 0 and slot -1 clears the ornament's old slot. For a shown
                    // character other than 0, no slot is refilled.
                    this.reloadSlotData(updatedOrnament, 0, -1);
                    popup.Hide();
                };

                component.SetDataForSetting(ornament, this.CharacterId, slotPos, slotUserOrnamentId, targetCharacterId, (listData) =>
                {
                    this.reloadSlotData(listData);
                    popup.Hide();
                });

                popup.Show();
            });
        }

        public event System.Action OnReload;

        void reloadSlotData(OrnamentListData ornament)
        {
            this.reloadSlotData(ornament.Data, ornament.Data.characterId, ornament.SlotPos);
        }

        void reloadSlotData(OrnamentLimitInfomarion ornament, long characterId, long slotPos)
        {
            // 前に装備していたスロットがあればクリア
            var node = this.nodeList.FirstOrDefault(n => n.UserOrnamentId == ornament.userOrnamentId);
            // Example: moving ornament 42 from slot 0 to slot 2 first clears node 0 here, then
            // fills node 2 below.
            if (node != null)
            {
                node.SetData(this.TotalSlotNum);
            }

            // 装備変更または獲得による所持装備一覧への変更なら更新
            if (characterId == this.CharacterId)
            {
                // slotPos indexes nodeList directly, so it must lie within the created slots.
                this.nodeList[(int)slotPos].SetData(this.TotalSlotNum, ornament, slotPos);
            }

            if (this.OnReload != null)
            {
                this.OnReload();
            }
        }

        void OnEnable()
        {
            StartCoroutine(GameUtility.WaitFrame(() =>
            {
                // Runs one frame after the object is enabled. Scrolling is turned on only when the
                // content is larger than the viewport.
                this.scrollRect.enabled = this.scrollRect.IsContentSizeOverViewPort();
            }));
        }
    }
}
