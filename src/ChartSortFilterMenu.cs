/*
 * A menu of toggle groups for the clear-state filter, the chart type and the sort order. OK reads
 * the toggles into the session's ChartSortFilterState, stores it again, calls RefreshNodes and
 * hides the menu. InitializeToggle maps the other way, from state to toggles, and needs Start to
 * have loaded the state first.
 */
using UnityEngine;
using UnityEngine.UI;
using Donuts.Common;
using System;

public class ChartSortFilterMenu : MenuBase
{
    [SerializeField]
    private Toggle[] clearStateToggles;

    [SerializeField]
    private Toggle[] typeToggles;

    [SerializeField]
    private Toggle[] sortToggles;

    [SerializeField]
    private Button OKButton;

    [SerializeField]
    private Button cancelButton;

    private ChartSortFilterState state;
    public Action RefreshNodes;

    private void Start()
    {
        base.Start();

        // Takes the shared state from the session, or a default one if none is stored.
        state = Player.Instance.GetSession<ChartSortFilterState>(SessionKey.ChartSortFilterState, new ChartSortFilterState());
        OKButton.AddTapSE();
        OKButton.onClick.AddListener(SetState);
        cancelButton.AddCancelSE();
        cancelButton.onClick.AddListener(Hide);
    }

    private void SetState()
    {
        //---------0番目がClearStateFilter.Allと対応----------
        var newClearStateFilter = (ClearStateFilter)clearStateToggles.FirstIndexOf(t => t.isOn);

        //----------0番目がChartType.allと対応---------
        var index = typeToggles.FirstIndexOf(t => t.isOn);

        //-------chartType.allはChartType.rid + ~ ChartType.panic全体と対応している----------
        var newTypeFilter = (ChartType)(index != 0 ? 1 << (index - 1) : (int)ChartType.all);
        // Sort toggle positions match ChartSort values one to one.
        var newSort = (ChartSort)sortToggles.FirstIndexOf(t => t.isOn);

        // The state object is changed in place and then written back to the session.
        state.SetAllState(newClearStateFilter, newTypeFilter, newSort);
        Player.Instance.SetSession(SessionKey.ChartSortFilterState, state);

        // RefreshNodes must be assigned before OK is pressed.
        RefreshNodes();
        Hide();
    }

    //楽曲選択メニューからソートメニュー起動時に使用
    public void InitializeToggle()
    {
        clearStateToggles[(int)state.ActiveClearStateFilter].isOn = true;

        // This reverses SetState's bit mapping: type 1 << k selects toggle k + 1, so type 4 gives
        // log2 = 2 and toggle 3.
        if (state.ActiveTypeFilter == ChartType.all) {
            typeToggles[0].isOn = true;
        } else {
            //----chartType.allはChartType.rid + ~ ChartType.panic全体と対応している----------
            typeToggles[(int)Mathf.Log((int)state.ActiveTypeFilter, 2) + 1].isOn = true;
        }

        sortToggles[(int)state.ActiveSort].isOn = true;
    }
}
