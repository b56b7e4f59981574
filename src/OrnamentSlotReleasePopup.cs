/*
 * Sets up the close button and passes the character IDs to the child manager that builds the node
 * list.
 */
using UnityEngine;
using UnityEngine.UI;

using Donuts;

public class OrnamentSlotReleasePopup : FlatPopup<OrnamentSlotReleasePopup>
{
	public void SetData(long[] characterIds)
	{
		setCloseButton(false);
		OrnamentSlotReleasePopupManager componentInChildren = base.GetComponentInChildren<OrnamentSlotReleasePopupManager>();
		componentInChildren.SetData(characterIds);
	}
}
