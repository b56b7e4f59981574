/*
 * Shows a combo's name and description, colours the row and its description text by pickup state,
 * and on pickup swaps which card icons are visible.
 */
using Donuts;
using Donuts.Common;
using Donuts.Master;
using Donuts.Network;
using Donuts.SceneLoadParameter;
using UnityEngine;
using UnityEngine.UI;

public class ComboNode : ListNodeBase<ComboListData, ComboListManager, ComboScrollList>
{
    [SerializeField]
    Text comboName;
    [SerializeField]
    Text description;
    [SerializeField]
    Color pickupNodeColor;
    [SerializeField]
    Color defaultTextColor;

    public override void ChangeData(int dataId, IListData iData)
    {
        Data = (ComboListData)iData;
        comboName.text = Data.Master.ComboName;
        description.text = Data.Master.Description;
    }

    public override void UpdateData()
    {
        if (Data != null)
        {
            // A picked-up row uses pickupNodeColor with white description text; other rows use a
            // white background with defaultTextColor.
            uiBaseImage.color = Data.IsPickuped ? pickupNodeColor : Color.white;
            description.color = Data.IsPickuped ? Color.white : defaultTextColor;
        }
        base.UpdateData();
    }

    public override void Pickup()
    {
        // Data must be set before Pickup, because both icon lists are used without a null check.
        Data.Cards.ForEach(c => c.gameObject.SetActive(false));
        Data.Targets.ForEach(c => c.gameObject.SetActive(true));
        base.Pickup();
    }
}
