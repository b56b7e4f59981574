/*
 * Popup with no close button whose OK button just hides it.
 */
using UnityEngine;

/// <summary>
/// JACK得点が変化する前のランキングを表示するポップアップ
/// </summary>
public class JackRankingPopup : FlatPopup<JackRankingPopup>
{
	protected override void initialize()
	{
		setCloseButton(false);
		setOKButton().onClick.AddListener(Hide);
	}
}
