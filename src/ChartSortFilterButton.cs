/*
 * A button that syncs the sort/filter menu's toggles to the saved state and opens the menu.
 * UpdateLabel shows an icon for the active chart type and text for the clear-state filter.
 */
using UnityEngine;
using UnityEngine.UI;
using Donuts.Common;

public class ChartSortFilterButton : MonoBehaviour
{
    [SerializeField]
    private Button button;

    [SerializeField]
    private Text buttonText;

    [SerializeField]
    private Sprite[] typeIconImages;

    [SerializeField]
    private Image typeIcon;

    [SerializeField]
    private ChartSortFilterMenu menu;

    public void Initialize()
    {
        button.onClick.AddListener(delegate () {
            menu.InitializeToggle();
            menu.Show();
        });
    }

    public void UpdateLabel(ChartSortFilterState state)
    {
        var type = state.ActiveTypeFilter;
        if (type == ChartType.all) {
            typeIcon.gameObject.SetActive(false);
        } else {
            typeIcon.gameObject.SetActive(true);
            // The sprite array is indexed by the raw ChartType value, so it must reach every value
            // that can be active.
            typeIcon.sprite = typeIconImages[(int)type];
        }

        // The clear-state messages follow ChartFilterClearStateAll in order, so filter value 2
        // picks the message two IDs after it.
        var message = MessageID.ChartFilterClearStateAll + (int)state.ActiveClearStateFilter;
        buttonText.text = MessageManager.GetMessage(message);
    }
}
