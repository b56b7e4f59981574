/*
 * Scroll list for coin shop rows; it adds nothing to its generic base.
 */
using Donuts;
using Donuts.Master;
using Donuts.Network;
using UnityEngine;
using UnityEngine.UI;

public class CoinShopScrollList : ScrollListBase<CoinShopListData>
{
}
