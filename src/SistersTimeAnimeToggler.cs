/*
 * Switches its sprite's animation between the default and extra data whenever sisters time turns
 * on or off.
 */
using UnityEngine;

public class SistersTimeAnimeToggler : SistersTimeToggler
{
    [SerializeField]
    protected SsAnimation dfData;
    [SerializeField]
    protected SsAnimation exData;

    public override void OnChange(bool isExtra)
    {
        anime.Animation = isExtra ? exData : dfData;
    }
}
