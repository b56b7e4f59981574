/*
 * Draws the link between two sites: it keeps a team only when both ends share one, otherwise team
 * 0, and spans from site1 to site2.
 */
using UnityEngine;

public class JackMapLine : JackMapObjectBase
{
	[SerializeField]
	RectTransform rectTrans;
	

	public void SetData(NetworkModel.SiteInfo site1, NetworkModel.SiteInfo site2)
	{
		prevTeam = (site1.prevTeam == site2.prevTeam) ? site1.prevTeam : 0;
		nowTeam = (site1.nowTeam == site2.nowTeam) ? site1.nowTeam : 0;

		initialize(site1);

		var diffX = site2.Master.PositionX - site1.Master.PositionX;
		var diffY = site2.Master.PositionY - site1.Master.PositionY;
		// Atan2 minus 90 degrees turns the bar's Y axis toward site2; an offset of 30,40 gives a
		// length of 50.
		rectTrans.SetEulerAnglesZ(Mathf.Atan2(diffY, diffX) * Mathf.Rad2Deg - 90);
		var vector = new Vector2(diffX, diffY);
		rectTrans.SetSizeDeltaY(vector.magnitude);
	}

	public void Fade(float alpha, float duration)
	{
		image.CrossFadeAlpha(alpha, duration, false);
	}
}
