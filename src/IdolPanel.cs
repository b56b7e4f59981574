/*
 * Shows the chosen base card on the group lesson screen. Tapping opens the base selection scene.
 * When a card is given, it fills in the name, the sparkle progress and the card image, and hides
 * the empty placeholder.
 */
using Donuts;
using Donuts.Model;
using Donuts.Network;
using Donuts.UI;
using Donuts.View;
using BestHTTP;
using UnityEngine;
using UnityEngine.UI;

public class IdolPanel : GroupLessonCalculatePanel
{
	[SerializeField]
	private GroupLessonManager manager;
	[SerializeField]
	private Text cardName;
	[SerializeField]
	private Text sparkleState;

	public void Initialize( TaskQueue task, NetworkModel.UserCard baseCard )
	{
		setTapAction( () =>
		{
			manager.LoadSceneWithParameter( Scene.GroupLessonBaseSelect );
		} );

		if( baseCard != null )
		{
			cardName.text = baseCard.Master.CardName;
			// Levels gained above the normal max, over the most that can be gained. For example,
			// MaxLevel 40, LevelMax 50 and BreakMaxLevel 80 give "10/40".
			sparkleState.text = ( baseCard.LevelMax - baseCard.Master.MaxLevel ) + "/" + ( baseCard.Master.BreakMaxLevel - baseCard.Master.MaxLevel );

			SetBaseCard( task, baseCard );
			noCard.gameObject.SetActive( false );
		}
	}
}
