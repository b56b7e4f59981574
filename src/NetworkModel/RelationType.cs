namespace NetworkModel
{
    /// <summary>
    /// Friend relation between the player and another user, as the server sends it in relationType.
    /// The values index the friend list tabs and the relation sprites and button settings.
    /// </summary>
    public enum RelationType
    {
        NoRelation = 0,   // 関係なし
        Friend = 1,       // フレンド
        Requesting = 2,   // 申請中
        Receiving = 3,    // 申請受付中
    }
}
