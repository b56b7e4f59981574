/*
 * Reward popup whose close button uses the animated hide; it is drawn at sorting order 520 on the
 * default layer.
 */
using UnityEngine;

/// チュートリアルミッションの達成報酬
public class BeginnerMissionPopup : BasePopUp<BeginnerMissionPopup>
{
	protected override void initialize ()
	{
		setCloseButton(false);
		GetComponent<Canvas>().sortingOrder = 520; // RewardObjと同じ階層
		gameObject.layer = 0; // クリック判定出さない
	}
}
