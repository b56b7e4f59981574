/// <summary>
/// Maps each ComboType to the ComboCategory flags that decide which dropdowns offer it and which
/// branch of ComboBoxItem's filters handles it, since ComboBoxItem stores this result at
/// construction. A type can carry several flags: All carries Top plus eight filter and present
/// flags. The S rarities add UpperRarity but lack SpecialLessonFilter and PresentIdol, and Bronze
/// lacks ItemProduceFilter. Types carrying the Rarity or Type flag must have names that parse as
/// Rarity or CardType members. The ornament stat types and any unlisted type fall through to
/// OrnamentOrder alone.
/// </summary>
public static class ComboTypeExtension
{
    public static ComboCategory GetCategory(this ComboType self)
    {
        switch (self)
        {
            case ComboType.GetDateDesc:
                return ComboCategory.Top | ComboCategory.Order | ComboCategory.PresentIdolOrder | ComboCategory.OrnamentOrder;
            case ComboType.RarityDesc:
            case ComboType.RarityAsc:
                return ComboCategory.Order | ComboCategory.PresentIdolOrder | ComboCategory.OrnamentOrder;
            case ComboType.AtkDesc:
            case ComboType.AtkAsc:
            case ComboType.HpDesc:
            case ComboType.HpAsc:
            case ComboType.LvDesc:
            case ComboType.LvAsc:
            case ComboType.CpDesc:
            case ComboType.CpAsc:
            case ComboType.IntimateDesc:
            case ComboType.IntimateAsc:
                return ComboCategory.Order;
            case ComboType.TypeOrder:
                return ComboCategory.PresentIdolOrder;
            case ComboType.All:
                return ComboCategory.Top
                    | ComboCategory.NormalFilter
                    | ComboCategory.GroupLessonFilter
                    | ComboCategory.SpecialLessonFilter
                    | ComboCategory.ItemProduceFilter
                    | ComboCategory.LibraryFilter
                    | ComboCategory.PresentIdol
                    | ComboCategory.PresentItem
                    | ComboCategory.PresentOther;
            case ComboType.Duplicate:
                return ComboCategory.Top
                    | ComboCategory.NormalFilter
                    | ComboCategory.GroupLessonFilter
                    | ComboCategory.ItemProduceFilter;
            case ComboType.SameBase:
                return ComboCategory.Top
                    | ComboCategory.GroupLessonFilter;
            case ComboType.PlatinumS:
            case ComboType.GoldPlusS:
            case ComboType.GoldS:
            case ComboType.SilverS:
            case ComboType.BronzeS:
                return ComboCategory.NormalFilter
                    | ComboCategory.GroupLessonFilter
                    | ComboCategory.ItemProduceFilter
                    | ComboCategory.Rarity
                    | ComboCategory.UpperRarity;
            case ComboType.Platinum:
            case ComboType.GoldPlus:
            case ComboType.Gold:
            case ComboType.Silver:
                return ComboCategory.NormalFilter
                    | ComboCategory.GroupLessonFilter
                    | ComboCategory.SpecialLessonFilter
                    | ComboCategory.ItemProduceFilter
                    | ComboCategory.Rarity
                    | ComboCategory.PresentIdol;
            case ComboType.Bronze:
                return ComboCategory.NormalFilter
                    | ComboCategory.GroupLessonFilter
                    | ComboCategory.SpecialLessonFilter
                    | ComboCategory.Rarity
                    | ComboCategory.PresentIdol;
            case ComboType.SpecialCard:
                return ComboCategory.PresentIdol;
            case ComboType.Vocalist:
            case ComboType.VarietyIdol:
            case ComboType.Model:
            case ComboType.Player:
            case ComboType.Dancer:
            case ComboType.NoType:
                return ComboCategory.NormalFilter
                    | ComboCategory.GroupLessonFilter
                    | ComboCategory.SpecialLessonFilter
                    | ComboCategory.ItemProduceFilter
                    | ComboCategory.Type;
            case ComboType.GodVoice:
            case ComboType.Comedienne:
            case ComboType.Actress:
            case ComboType.StarPlayer:
            case ComboType.Trickster:
                return ComboCategory.NormalFilter
                    | ComboCategory.GroupLessonFilter
                    | ComboCategory.ItemProduceFilter
                    | ComboCategory.Type;
            case ComboType.あ:
            case ComboType.か:
            case ComboType.さ:
            case ComboType.た:
            case ComboType.な:
            case ComboType.は:
            case ComboType.ま:
            case ComboType.や:
            case ComboType.ら:
            case ComboType.わ:
                return ComboCategory.LibraryFilter | ComboCategory.Name;
            case ComboType.RecoveryItem:
            case ComboType.ProduceItem:
            case ComboType.Ticket:
            case ComboType.EventItem:
            case ComboType.OtherItem:
                return ComboCategory.PresentItem;
            case ComboType.Money:
            case ComboType.FriendPoint:
            case ComboType.SeventhCoin:
            case ComboType.SeventhPoint:
            case ComboType.Ornament:
                return ComboCategory.PresentOther;
            case ComboType.Character:
                return ComboCategory.Top | ComboCategory.CharacterOrder;
            case ComboType.IngLvDesc:
            case ComboType.IngLvAsc:
            case ComboType.TensionDesc:
            case ComboType.TensionAsc:
                return ComboCategory.CharacterOrder;
            case ComboType.OrnamentAtkDesc:
            case ComboType.OrnamentAtkAsc:
            case ComboType.OrnamentHpDesc:
            case ComboType.OrnamentHpAsc:
            default:
                return ComboCategory.OrnamentOrder;
        }
    }
}
