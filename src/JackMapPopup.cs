/*
 * Site detail popup whose initialize only passes false to setCloseButton.
 */
using UnityEngine;

public class JackMapPopup : FlatPopup<JackMapPopup>
{
	protected override void initialize()
	{
		setCloseButton(false);
	}
}
