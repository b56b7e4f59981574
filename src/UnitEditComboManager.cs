/*
 * Adds a slide-in panel to the combo base class. The show button blocks input, fades the backdrop
 * in and slides the panel, and only when the fade ends does it fill the list and release input.
 * Closing reverses these steps.
 */
using UnityEngine;
using System.Linq;
using uTools;
using UnityEngine.UI;

public class UnitEditComboManager : UnitComboManagerBase {
	
	[SerializeField]
	uTweenPosition tween;
	
	[SerializeField]
	Button showButton;
	[SerializeField]
	Button closeButton;
	
	[SerializeField]
	CanvasRenderer outside;

	void Start () {
		var showConfig = new CanvasRendererFadeConfig(
		0, 1, tween.duration, this,
		() => {
			manager.Reload(listData);
			InputBlocker.Instance.Release();
		});
		showButton.onClick.AddListener(() => {
			InputBlocker.Instance.Block();
			outside.gameObject.SetActive(true);
			outside.FadeAlpha(showConfig);
			manager.gameObject.SetActive(true);
			tween.Replay(PlayDirection.Forward);
		});
		showButton.AddTapSE();

		var hideConfig = new CanvasRendererFadeConfig(
		1, 0, tween.duration, this,
		() => {
			outside.gameObject.SetActive(false);
			InputBlocker.Instance.Release();
		});
		closeButton.onClick.AddListener(() => {
			InputBlocker.Instance.Block();

			outside.FadeAlpha(hideConfig);
			manager.gameObject.SetActive(false);
			cards.ForEach(c => c.gameObject.SetActive(false));
			
			tween.Replay(PlayDirection.Reverse);
		});
		closeButton.AddCancelSE();
		// Tapping the backdrop runs the same close handler.
		outside.GetComponent<Button>().onClick.AddListener(closeButton.onClick.Invoke);
		
		// -1 passes no height callback to the list.
		makeList(-1);
	}
	
	public override void UpdateData (CardMaster[] masters) {
		base.UpdateData(masters);

		// Disabled when no combo is active, so an empty panel cannot open.
		showButton.interactable = listData.Count > 0;
	}
}
