/*
 * Clones nodeBase once for each character ID into the scroll view's content, filling each clone
 * before it is activated. OK hides the parent popup.
 */
using UnityEngine;
using UnityEngine.UI;

using Donuts;

public class OrnamentSlotReleasePopupManager : MonoBehaviour
{
	public void SetData(long[] characterIds)
	{
		foreach (long characterId in characterIds)
		{
			var node = Object.Instantiate<OrnamentSlotReleaseNode>(this.nodeBase);
			node.SetData(characterId);
			node.gameObject.SetActive(true);
			// Passing false keeps the clone's local layout values instead of preserving its world
			// position under the new parent.
			node.transform.SetParent(this.scrollRect.content, false);
		}
		var popup = base.GetComponentInParent<OrnamentSlotReleasePopup>();
		this.okButton.AddTapSE();
		this.okButton.onClick.AddListener(popup.Hide);
	}

	[SerializeField]
	private Button okButton;

	[SerializeField]
	private ScrollRect scrollRect;

	[SerializeField]
	private OrnamentSlotReleaseNode nodeBase;
}
