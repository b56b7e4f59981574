/*
 * Shows one tab per LiveBattleUserInfo. Selecting a tab fills the card groups, the combo
 * confirmation, and the total HP and attack from that entry, and recolours the outline. Initialize
 * also removes every tab listener when the popup hides, so each InitializeToggle call adds its
 * listeners to cleared tabs. InitializeToggle does not fill the status itself.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using NetworkModel;
public class LiveBattleUnitConfirmPopup : MenuBase
{
    [SerializeField] private Toggle[] tabs;
    [SerializeField] private Image outline;
    [SerializeField] private Color32[] outlineColors;
    [SerializeField] private LiveBattleUnitGroup[] groups;
    [SerializeField] private Text totalHp;
    [SerializeField] private Text totalAtk;
    [SerializeField] private LiveBattleComboConfirmManager comboConfirmManager;
    public void Initialize()
    {
        comboConfirmManager.Initialize();
        OnHide += () => tabs.ForEach(t => t.onValueChanged.RemoveAllListeners());
    }
    public void InitializeToggle(LiveBattleUserInfo[] infos)
    {
        for (int i = 0; i < tabs.Length; i++)
        {
            // The local copy keeps each listener's own tab index, because the loop variable is
            // shared.
            int num = i;
            var isFirst = i == 0;
            tabs[num].isOn = isFirst;
            // The selected tab is made non-interactable and given a white label. Unselected tabs
            // stay tappable with black labels.
            tabs[num].interactable = !isFirst;
            tabs[num].GetComponentInChildren<Text>().color = isFirst ? Color.white : Color.black;
            tabs[num].onValueChanged.AddListener((bool isOn) =>
            {
                if (isOn)
                {
                    // infos needs at least as many entries as there are tabs, since each tab
                    // indexes infos by its own position.
                    UpdateStatus(infos[num]);
                    outline.color = outlineColors[num];
                    // Moving the tab to the last sibling draws it above the other tabs.
                    tabs[num].GetComponent<RectTransform>().SetAsLastSibling();
                    SoundManager.Instance.PlaySE(SE.ButtonTap);
                }
                tabs[num].interactable = !isOn;
                tabs[num].GetComponentInChildren<Text>().color = isOn ? Color.white : Color.black;
            });
        }
        outline.color = outlineColors[0];
        tabs[0].GetComponent<RectTransform>().SetAsLastSibling();
    }
    public void UpdateStatus(LiveBattleUserInfo info)
    {
        var allCard = info.teamList.SelectMany(x => x.cardList).ToList();
        for (int i = 0; i < groups.Length; i++)
        {
            // Cards are split into consecutive blocks of three: group 0 gets cards 0 to 2, and
            // group 1 gets cards 3 to 5. A short final block yields fewer cards, and a block past
            // the end yields an empty array.
            groups[i].SetData(allCard.Skip(i * 3).Take(3).ToArray());
        }
        // A cardId of 0 becomes a null entry, which keeps the combo array aligned position by
        // position with allCard.
        var cards = allCard.Select(c => c.cardId == 0 ? null : CardMaster.GetByPK(c.cardId)).ToArray();
        comboConfirmManager.UpdateData(cards);
        totalHp.text = info.effectedHp.ToString();
        totalAtk.text = info.effectedAtk.ToString();
    }
}
