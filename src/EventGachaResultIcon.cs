/*
 * A reward icon that can also switch on a featured mark and a sold mark; neither is turned off
 * here.
 */
using UnityEngine;

public class EventGachaResultIcon : RewardIcon
{
    [SerializeField] GameObject featuredMark = null;
    [SerializeField] GameObject soldMark = null;

    public void ActivateFeaturedMark()
    {
        featuredMark.SetActive(true);
    }

    public void ActivateSoldMark()
    {
        soldMark.SetActive(true);
    }
}
