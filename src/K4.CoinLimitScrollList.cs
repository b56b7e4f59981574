/*
 * Binds the generic scroll list to coin limit rows, with no added behaviour.
 */
using UnityEngine;


public class CoinLimitScrollList : ScrollListBase<CoinLimitListData>
{
}
