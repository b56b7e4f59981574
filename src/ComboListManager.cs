/*
 * Resizes the combo list to a given height by setting the height of its Mask and Scrollbar
 * children. It passes the new mask size to the scroll list and resets the scrollbar's local Y to
 * 0.
 */
using Donuts;
using Donuts.Master;
using Donuts.Network;
using Donuts.SceneLoadParameter;
using UnityEngine;
using UnityEngine.UI;
using RestNetworkModel;

public class ComboListManager : ListManagerBase<ComboListData, ComboScrollList>
{
    public void SetHeight(float height)
    {
        RectTransform mask = listObj.transform.FindChild("Mask").GetComponent<RectTransform>();
        mask.SetSizeDeltaY(height);
        // The scroll list receives the mask size right after the mask is resized, so both use the
        // new height.
        scrollList.UpdateMaskSize(mask.sizeDelta);

        var scrollbar = listObj.transform.FindChild("Scrollbar").GetComponent<RectTransform>();
        scrollbar.SetLocalPositionY(0);
        scrollbar.SetSizeDeltaY(height);
    }
}
