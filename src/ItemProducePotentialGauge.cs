/*
 * Paints one potential row. It picks the bar, frame and icon sprites for the card type from the
 * panel's arrays, shows the type icon only when the master has type potential, and scales the bar
 * by the potential over the master's SkillPotential.
 */
using Donuts.Network;
using Donuts.View;
using UnityEngine;
using UnityEngine.UI;

public class ItemProducePotentialGauge : MonoBehaviour
{
	[SerializeField]
	private Image gaugeBar;
	[SerializeField]
	private Image gaugeFrame;
	[SerializeField]
	private Image skillIcon;
	[SerializeField]
	private Image typeIcon;

	public void SetData( ItemProduceCardPotentialPanel cardPotentialPanel, NetworkModel.Potential potentialData, CardMaster cardMaster)
	{
		int index = (int)potentialData.cardTypeId;
		gaugeBar.sprite = cardPotentialPanel.GaugeBars[ index ];
		gaugeFrame.sprite = cardPotentialPanel.GaugeFrames[ index ];
		skillIcon.sprite = cardPotentialPanel.GaugeSkillPoints[ index ];
		typeIcon.sprite = cardPotentialPanel.GaugeTypePoints[ index ];
		typeIcon.gameObject.SetActive( cardMaster.TypePotential != 0 );
		// Float division; for example, potential 3 with SkillPotential 10 gives a scale of 0.3.
		gaugeBar.transform.SetLocalScaleX( ( float ) potentialData.potential / ( float ) cardMaster.SkillPotential );
	}
}
