/*
 * A UI Button that swaps materials on press and disable when no sprite is set for that state, and
 * copies the chosen material to its child graphics.
 */
using UnityEngine;
using UnityEngine.UI;

using System.Linq;

public class HighlightButton : Button
{
	[SerializeField]
	private Material pressedMaterial;

	[SerializeField]
	private Material disabledMaterial;

	/*
	 * こアイコン背景用
	 * 
	 *  */
	private Graphic[] children;

	protected override void DoStateTransition(SelectionState state, bool instant)
	{
		targetGraphic.material = getMaterial(state);
		base.DoStateTransition(state, instant);

		if (children == null)
		{
			// Cached on the first transition; inactive children are included and graphics carrying
			// a Mask are skipped, so masks keep their own material.
			children = GetComponentsInChildren<Graphic>(true).Where(c => c.GetComponent<Mask> () == null).ToArray();
		}

		children.ForEach(c =>
		{
			c.material = targetGraphic.material;
		});
	}

	private Material getMaterial(SelectionState state)
	{
		switch (state)
		{
		case SelectionState.Pressed:
			return spriteState.pressedSprite == null ? pressedMaterial : null;
		case SelectionState.Disabled:
			return spriteState.disabledSprite == null ? disabledMaterial : null;
		default:
			return null;
		}
	}
}
