using UnityEngine;
using UnityEngine.UI;

using Donuts;

// Token: 0x020004AF RID: 1199
public class OrnamentSlotReleasePopup : FlatPopup<OrnamentSlotReleasePopup>
{
	// Token: 0x0600198B RID: 6539 RVA: 0x000E0948 File Offset: 0x000DED48
	public void SetData(long[] characterIds)
	{
		// The list is built by the child manager, which must exist under this popup.
		setCloseButton(false);
		OrnamentSlotReleasePopupManager componentInChildren = base.GetComponentInChildren<OrnamentSlotReleasePopupManager>();
		componentInChildren.SetData(characterIds);
	}
}
