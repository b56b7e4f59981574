/// <summary>
/// ソロライブなどで使用するアイテム
/// </summary>
public class EventItemListData : ItemListData
{
    /// <summary>
    /// Scene that the base buttonAction loads when an owned item is tapped, chosen by the item's
    /// effect type. The three potential-up types share the match entry scene, and any unlisted type
    /// gives Scene.None.
    /// </summary>
    protected override Scene targetScene
    {
        get
        {
            switch( (ItemEffectType)Master.EffectType)
            {
                case ItemEffectType.Charisma:
                    return Scene.PvpTop;

                case ItemEffectType.ModelPotentialUp:
                case ItemEffectType.PlayerPotentialUp:
                case ItemEffectType.DancerPotentialUp:
                    return Scene.PerforMatchEntry;
                
                case ItemEffectType.TryPoint:
                    return Scene.NextNumberLiveTop;

                case ItemEffectType.Lesson:
                    return Scene.JackTop;

                default:
                    return Scene.None;
            }
        }
    }
}
