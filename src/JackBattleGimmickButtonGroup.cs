/*
 * Builds a toggle group with the "none" button at index 0, followed by one instantiated item per
 * master, so a Value k above 0 maps to masters[k-1]. Cost and GimmickId read 0 while none is
 * selected.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class JackBattleGimmickButtonGroup : OptionItemToggleButton
{
    [SerializeField] private CanvasButton noneButton;
    [SerializeField] private JackBattleGimmickItemBase itemNodeBase;

    private JackBattleGimmickMaster[] masters;
    public int Cost { get { return Value == 0 ? 0 : masters[Value - 1].UseMoney; } }
    public int GimmickId { get { return Value == 0 ? 0 : masters[Value - 1].GimmickId; } }

    public void Initialize(JackBattleGimmickMaster[] masters, int selectGimmickId, Action onChange)
    {
        this.masters = masters;
        buttons = new CanvasButton[masters.Length + 1];
        buttons[0] = noneButton;
        for (int i = 1; i < buttons.Length; i++)
        {
            var item = Instantiate(itemNodeBase);
            item.transform.SetParent(transform);
            item.gameObject.SetActive(true);
            item.SetData(masters[i - 1]);
            buttons[i] = item;
        }
        initialize();
        buttons.ForEach(b => b.ButtonTapped += onChange);
        // The preselected entry is looked up by GimmickId. With masters whose GimmickIds are 4 and
        // 7, selecting 7 gives Value 2.
        int selectValue = (selectGimmickId == 0) ? 0 : masters.FirstIndexOf(m => m.GimmickId == selectGimmickId) + 1;
        Value = selectValue;
    }
}
