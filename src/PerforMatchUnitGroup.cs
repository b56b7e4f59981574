/*
 * A column of unit slots whose totals sum every slot's stats, with empty slots counting as 0.
 */
using System.Linq;
using UnityEngine;

public class PerforMatchUnitGroup : MonoBehaviour
{

    [SerializeField]
    public PerforMatchUnitCard[] Cards;

    public long TotalHP
    {
        get { return Cards.Select(c => c.HP).Sum(); }
    }

    public long TotalCost
    {
        get { return Cards.Select(c => c.Cost).Sum(); }
    }

    public long TotalAtk
    {
        get { return Cards.Select(c => c.Atk).Sum(); }
    }
    
    public void SetCards(NetworkModel.UserCard[] cards)
    {
        // Walks the given array, so it must not be longer than Cards; slots past its end keep
        // their card.
        for (int i = 0; i < cards.Length; ++i)
        {
            Cards[i].SetCard(cards[i]);
        }
    }
}
