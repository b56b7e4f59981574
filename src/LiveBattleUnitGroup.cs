/*
 * Fills three card icons and the summed attack of a group. Icons past the end of cards are given
 * null.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using NetworkModel;
public class LiveBattleUnitGroup : MonoBehaviour
{
    [SerializeField] private CardIcon[] icons;
    [SerializeField] private Text atk;
    public void SetData(LiveBattleCard[] cards)
    {
        for (int i = 0; i < 3; i++)
        {
            icons[i].SetData(i >= cards.Length ? null : CardMaster.GetByPK(cards[i].cardId));
        }
        atk.text = cards.Sum(c => c != null ? c.atk : 0).ToString();
    }
}
