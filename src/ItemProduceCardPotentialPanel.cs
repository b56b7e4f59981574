/*
 * A detail panel for one card on the item produce screens. Initialize wires up the skill button
 * and hides the potential rows. UpdateInfo fills in the name, level and stats and calls
 * SetPotentialDatas, which fills one row for each matching potential type and records those
 * potentials for the skill popup. ClearInfo blanks everything and disables the button.
 * ItemProducePotentialGauge reads the public sprite arrays by card type id.
 */
using Donuts.View;
using Donuts.UI;
using Donuts.Network;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ItemProduceCardPotentialPanel : MonoBehaviour
{
	[SerializeField]
	private Text cardName;
	[SerializeField]
	private Text level;
	[SerializeField]
	private Text hp;
	[SerializeField]
	private Text atk;
	[SerializeField]
	private Text[] typeName;
	[SerializeField]
	private ItemProducePotentialGauge[] gauge;
	[SerializeField]
	private CanvasButton skillButton;
	[SerializeField]
	private Image typeSelectMark;

	/// <summary>
	/// Indexed by cardTypeId in ItemProducePotentialGauge.SetData, so each array needs an entry for
	/// every type id that can occur.
	/// </summary>
	public Sprite[] GaugeBars;
	public Sprite[] GaugeFrames;
	public Sprite[] GaugeTypePoints;
	public Sprite[] GaugeSkillPoints;

	private NetworkModel.UserCard card;
	//	ポテンシャルタイプごとのマークのX座標
	private readonly float[] MarkPosition = new float[]
	{
		 -417f, -153f, 111f,
	};

	/// <summary>
	/// Filled by SetPotentialDatas in row order and read by the skill popup, so the popup lists the
	/// potentials currently shown.
	/// </summary>
	private List<NetworkModel.Potential> potentialList = new List<NetworkModel.Potential>();

	public void Initialize()
	{
		skillButton.SetType( MessageID.ButtonLabelSkillDetail );

		skillButton.ButtonTapped += ()=>
		{
			BasePopUp<SimplePopup>.CreateInstance( ( popup ) =>
			{
                foreach( var potential in potentialList )
				{
					// Adds one detail area for each recorded potential, in row order.
					popup.AddItemProduceSkillDetailArea( this, card , potential );
				}
			} );
		};
		hideAllPotentialInfo();
	}

	public void UpdateInfo(NetworkModel.UserCard card)
	{
		this.card = card;
		cardName.text = card.Master.CardName;
		level.text = card.level + "/" + card.LevelMax;
		hp.text = card.hp.ToString();
		atk.text = card.atk.ToString();

		SetPotentialDatas( card );

		skillButton.Enable();
	}

	//	引数で指定されたカードのポテンシャルをパネルにセットする
	public void SetPotentialDatas( NetworkModel.UserCard card)
	{
		hideAllPotentialInfo();
		// Walks the masters in the card's potential group and, for each, the card's potentials
		// with that master's type id. index advances on each match, so rows fill from 0 without
		// gaps, and the match count must stay within the lengths of typeName, gauge and the three
		// MarkPosition entries.
		List<CardMaster> cardMasterList = CardMaster.FindAll( m => m.PotentialGroup == card.Potential.potentialGroup );
		int index = 0;
		potentialList.Clear();
		foreach( var cardMaster in cardMasterList )
		{
			foreach( var potential in card.Potential.potentialList)
			{
                if ( potential.cardTypeId == cardMaster.CardTypeId )
				{
					typeName[index].gameObject.SetActive( true );
					gauge[index].gameObject.SetActive( true );
					typeSelectMark.gameObject.SetActive( true );
					typeName[index].text = cardMaster.CardTypeMaster.TypeName;
					gauge[index].SetData( this, potential, cardMaster );
	
					// Moves the mark to the row whose type is the card's current potential.
					if( potential.cardTypeId == card.CurrentPotential.cardTypeId )
					{
						typeSelectMark.transform.SetPositionX( MarkPosition[ index ] );
					}
	
					potentialList.Add( potential );
					index++;
				}
			}
		}
	}

	private void hideAllPotentialInfo()
	{
		// Loops over typeName's length and uses the same index into gauge, so the two arrays are
		// expected to be the same length.
		for( int i = 0; i < typeName.Length; i++)
		{
			typeName[ i ].gameObject.SetActive( false );
			gauge[ i ].gameObject.SetActive( false );
		}
		typeSelectMark.gameObject.SetActive( false );
	}

	public void ClearInfo()
	{
		cardName.text = string.Empty;
		level.text = string.Empty;
		hp.text = string.Empty;
		atk.text = string.Empty;
		hideAllPotentialInfo();
		skillButton.Disable();
	}
}
