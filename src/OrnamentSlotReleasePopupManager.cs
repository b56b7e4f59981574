using UnityEngine;
using UnityEngine.UI;

using Donuts;

// Token: 0x020004AE RID: 1198
public class OrnamentSlotReleasePopupManager : MonoBehaviour
{
	// Token: 0x0600198A RID: 6538 RVA: 0x000E08E4 File Offset: 0x000DECE4
	public void SetData(long[] characterIds)
	{
		foreach (long characterId in characterIds)
		{
			// One node per ID, each a copy of the template. The caller must not repeat calls,
			// because nodes and OK listeners accumulate.
			var component2 = Object.Instantiate<OrnamentSlotReleaseNode>(this.nodeBase);
			component2.SetData(characterId);
			component2.gameObject.SetActive(true);
			component2.transform.SetParent(this.scrollRect.content, false);
		}
		var component = base.GetComponentInParent<OrnamentSlotReleasePopup>();
		this.okButton.AddTapSE();
		// The OK button only closes the popup.
		this.okButton.onClick.AddListener(component.Hide);
	}

	// Token: 0x04001BC1 RID: 7105
	[SerializeField]
	private Button okButton;

	// Token: 0x04001BC2 RID: 7106
	[SerializeField]
	private ScrollRect scrollRect;

	[SerializeField]
	private OrnamentSlotReleaseNode nodeBase;
}
