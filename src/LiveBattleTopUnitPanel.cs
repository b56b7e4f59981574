/*
 * Displays the player's main unit: its name, attack, HP and cost totals, and its card icons. The
 * unit button opens a change popup, and closing that popup refreshes the panel. In Initialize, the
 * step that fills the panel is queued after the empty-slot texture load. That step calls Next
 * itself so the queue can continue.
 */
using Donuts;
using Donuts.Common;
using NetworkModel;
using UnityEngine;
using UnityEngine.UI;
public class LiveBattleTopUnitPanel : MonoBehaviour
{
    [SerializeField]
    private Text unitName;
    [SerializeField]
    private Text unitAtk;
    [SerializeField]
    private Text unitHp;
    [SerializeField]
    private Text unitCp;
    [SerializeField]
    private RawImage[] unitIcons;
    [SerializeField]
    private Button unitSelect;
    /// <summary>
    /// Shown in icon slots where the unit has no card at that position. It is loaded from the face
    /// file name for 0.
    /// </summary>
    private Texture noCardTexture;
    public void Initialize(TaskQueue queue)
    {
        unitSelect.AddTapSE();
        unitSelect.onClick.AddListener(delegate
        {
            BasePopUp<UnitChangePopup>.CreateInstance(delegate (UnitChangePopup popup)
            {
                popup.OnClose += setUnitGroupData;
            }, PopUpAlphaType.Light);
        });
        queue.EnqueueLoadTexture(CardMaster.GetCardFaceFileName(0), delegate (Texture2D texture)
        {
            noCardTexture = texture;
        });
        queue.Enqueue(delegate
        {
            setUnitGroupData();
            // The delegate must advance the queue itself, or later queued tasks would not run.
            queue.Next();
        });
    }
    private void setUnitGroupData()
    {
        var unit = SingletonBase<Player>.Instance.GetMainUnit();
        unitName.text = unit.unitName;
        unitAtk.text = unit.GetTotalAtk().ToString();
        unitHp.text = unit.GetTotalHP().ToString();
        unitCp.text = unit.GetTotalCost().ToString();
        for (int i = 0; i < unitIcons.Length; i++)
        {
            // Icon index i asks for GetCardFromPosition(1, i + 1), so icon 0 takes position 1 and
            // icon 2 takes position 3.
            UnitCard cardFromPosition = unit.GetCardFromPosition(1, i + 1);
            RawImage img = unitIcons[i];
            if (cardFromPosition != null)
            {
                // This load goes straight through ResourceManager, not the task queue, so
                // refreshes after the popup closes still update the icons.
                SingletonMonoBehaviour<ResourceManager>.Instance.LoadTexture(cardFromPosition.Master.GetCardFaceFileName(), t => img.texture = t);
            }
            else
            {
                img.texture = noCardTexture;
            }
        }
    }
}
