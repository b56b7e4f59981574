/*
 * Row data for a combo list: the combo master plus two groups of card icons. When the row is
 * picked up, the Cards icons are hidden and the Targets icons are shown.
 */
using Donuts;
using Donuts.Master;
using Donuts.Network;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ComboListData : IListData
{
    public bool IsSelected { get; set; }
    public bool IsPickuped { get; set; }
    public ComboMaster Master { get; private set; }
    public CardIcon[] Cards { get; private set; }
    public List<CardIcon> Targets { get; private set; }

    public ComboListData(ComboMaster master, CardIcon[] cards, List<CardIcon> targets)
    {
        Master = master;
        Cards = cards;
        Targets = targets;
    }
}
