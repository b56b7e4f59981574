/*
 * Holds three groups of three slots and moves cards between them and flat lists. Initialize reads
 * the saved unit, SetCards fills the slots from a list column by column, and GetCards and
 * GetCardIds read them back in the same order. UpdateNumber runs after each slot change: it shows
 * the summed HP and attack and enables the decide button only when all nine slots hold a card.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class PerforMatchUnitInfo : MonoBehaviour
{
    [SerializeField]
    private ImageString totalAtk;
    
    [SerializeField]
    private ImageString totalHp;
    
    [SerializeField]
    private PerforMatchUnitGroup[] groups;
    
    [SerializeField]
    private Button decideBtn;

    public long TotalHP
    {
        get { return groups.Sum(g => g.TotalHP); }
    }

    public long TotalAtk
    {
        get { return groups.Sum(g => g.TotalAtk); }
    }

    public void Initialize(TaskQueue task, NetworkModel.UserUnitBase unit)
    {
        for (int groupIdx = 0; groupIdx < 3; ++groupIdx)
        {
            var cards = new NetworkModel.UserCard[3];
            for (int positionIdx = 0; positionIdx < 3; ++positionIdx)
            {
                // Groups and positions in the unit are 1-based, so group 0, slot 0 reads (1, 1).
                var card = unit.GetCardFromPosition(groupIdx + 1,  positionIdx + 1);
                if (card != null)
                {
                    cards[positionIdx] = card.UserCard;
                    // The texture is only queued for preload; the callback ignores it.
                    task.EnqueueLoadTexture(card.UserCard.Master.GetCardFaceFileName(), _ => { });
                }
            }
            groups[groupIdx].SetCards(cards);
        }
    }

    public void UpdateNumber()
    {
        totalHp.SetText(TotalHP);
        totalAtk.SetText(TotalAtk);
        decideBtn.interactable = groups.All(g => g.Cards.All(c => c.Data != null));
    }

    public void SetCards(List<NetworkModel.UserCard> unit)
    {
        for (int columnIdx = 0; columnIdx < 3; ++columnIdx)
        {
            var cards = new NetworkModel.UserCard[3];
            for (int positionIdx = 0; positionIdx < 3; ++positionIdx)
            {
                // Example: column 1, position 2 gives index 5. Indexes past the end of the list
                // leave the slot empty.
                var idx = columnIdx * 3 + positionIdx;
                
                if(idx < unit.Count)
                {
                    cards[positionIdx] = unit[idx];
                }

            }
            groups[columnIdx].SetCards(cards);
        }
    }

    public List<NetworkModel.UserCard> GetCards()
    {
        var list = new List<NetworkModel.UserCard>();
        for (int groupIdx = 0; groupIdx < 3; ++groupIdx)
        {
            for (int cardIdx = 0; cardIdx < 3; cardIdx++)
            {
                list.Add(groups[groupIdx].Cards[cardIdx].Data);
            }
        }
        return list;
    }

    public List<long> GetCardIds()
    {
        var list = new List<long>();
        // A leading 0 goes before the nine ids, and empty slots also send 0, so the list always
        // has ten entries.
        list.Add(0);
        list.AddRange(GetCards().Select(c => c != null ? c.userCardId : 0));
        return list;
    }
}
