/*
 * Shows the chosen partner cards in a list with an n/30 counter, and tapping the panel opens the
 * partner selection scene. The list is built in a queued step that marks each partner special when
 * the base card has a positive sparkle probability for it, then updates the counter and moves the
 * queue on.
 */
using Donuts;
using Donuts.Network;
using Donuts.UI;
using Donuts.View;
using System.Linq;
using BestHTTP;
using UnityEngine;
using UnityEngine.UI;

public class PartnersPanel : LessonPanelBase
{
	[SerializeField]
	private GroupLessonManager manager;
	[SerializeField]
	private IdolPanel idolPanel;
	[SerializeField]
	private Text counter;

	[SerializeField]
	public IdolPartnerListManager ListManager;

	public void Initialize( TaskQueue task, NetworkModel.UserCard baseCard, NetworkModel.UserCard[] partners)
	{
		setTapAction(() =>
		{
			manager.LoadSceneWithParameter( Scene.GroupLessonPartnerSelect );
		});
		// The step ends only when MakeList calls back, so task.Next is called there rather than
		// right after MakeList.
		task.Enqueue(()=>
		{
			// With no base card, every partner is marked not special.
			ListManager.MakeList( ( from card in partners
				let isSpecial = baseCard != null && baseCard.CalculateSparkleProbability( card.Master ) > 0
				select new IdolPartnerListData( card, isSpecial ) ).ToList() ,
				()  =>
				{
					UpdateNumber();
					task.Next();
				}
			);
		});
		
	}

	/// <summary>
	/// Also tells the manager the partners changed. The placeholder is shown when the list is
	/// empty; this method never hides it.
	/// </summary>
	public void UpdateNumber()
	{
		int cardNum = ListManager.GetAllData().Count;
		counter.text  = cardNum + "/" + 30;
		manager.UpdatePartner();

		if( cardNum == 0 )
		{
			noCard.gameObject.SetActive( true );
		}
	}

	public NetworkModel.UserCard[] GetPartners()
	{
		return ListManager.GetAllData().Select( c => c.Card ) .ToArray();
	}
}
