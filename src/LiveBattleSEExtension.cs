/*
 * Plays a battle sound effect whose name is the enum's integer in two digits, e.g. 3 gives
 * gear_battle_se_03.
 */
using System;
using UnityEngine;

public static class LiveBattleSEExtension
{
    public static void Play(this LiveBattleSE se)
    {
        SoundManager.Instance.PlayLiveTapSE(String.Format("gear_battle_se_{0:00}", (int) se));
    }
}
