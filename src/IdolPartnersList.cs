/*
 * Declares the partner list manager and its per-card record, which holds the user card and whether
 * the row shows the sparkle flash object.
 */
using UnityEngine;

/// <summary>
/// イドルパートナーリストのマネージャー
/// </summary>
public class IdolPartnerListManager : ListManagerBase<IdolPartnerListData, IdolPartnerScollList>
{
}

//データ ---------
public class IdolPartnerListData : IListData
{
    public bool IsSelected { get; set; }
    public bool IsPickuped { get; set; }
    public NetworkModel.UserCard Card { get; set; }
    public bool IsSparkleMaterial { get; private set; }

    public IdolPartnerListData(NetworkModel.UserCard card, bool isSparkleMaterial)
    {
        Card = card;
        IsSparkleMaterial = isSparkleMaterial;
    }
}
