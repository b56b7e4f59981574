/*
 * Turns one ComboType choice into everything a sort or filter dropdown needs: a label, comparisons
 * for user cards, present cards, characters and ornaments, and filters for cards, character names
 * and presents. Each Comparison pairs a key getter chosen by the type's switch with a sign from
 * the type's direction, and returns a closure that callers pass to a sort. Filters read the
 * Category flags from ComboTypeExtension.GetCategory. For rarity and card-type filters, the
 * ComboType member name is parsed as a Rarity or CardType, so those names must match between the
 * enums.
 */
using System;
using System.Linq;
using Donuts.Common;
using NetworkModel;

public class ComboBoxItem
{
    /// <summary>
    /// Weight for the intimacy sort key, so intimate points dominate and MaxIntimate only breaks
    /// ties, as long as MaxIntimate stays below this value.
    /// </summary>
    private const int IntimateSortPriority = 10000;

    /// <summary>
    /// Category is derived once here, and both properties have private setters, so an item's type
    /// and flags are fixed after construction.
    /// </summary>
    public ComboBoxItem(ComboType type)
    {
        Type = type;
        Category = type.GetCategory();
    }

    public ComboType Type { get; private set; }

    public ComboCategory Category { get; private set; }

    /// <summary>
    /// Display label for the dropdown; any type without a case falls back to its enum member name,
    /// so ComboType.か yields "か".
    /// </summary>
    public string GetText()
    {
        switch (Type)
        {
            case ComboType.GetDateDesc:
                return "ตามลำดับล่าสุด";
            case ComboType.RarityDesc:
                return "หายากมาก";
            case ComboType.RarityAsc:
                return "หายากน้อย";
            case ComboType.AtkDesc:
                return "ATK สูง";
            case ComboType.AtkAsc:
                return "ATK ต่ำ";
            case ComboType.HpDesc:
                return "HP สูง";
            case ComboType.HpAsc:
                return "HP ต่ำ";
            case ComboType.LvDesc:
                return "Lv สูง";
            case ComboType.LvAsc:
                return "Lv ต่ำ";
            case ComboType.CpDesc:
                return "CP สูง";
            case ComboType.CpAsc:
                return "CP ต่ำ";
            case ComboType.IntimateDesc:
                return "ค่าความสนิทมาก";
            case ComboType.IntimateAsc:
                return "ค่าความสนิทน้อย";
            case ComboType.TypeOrder:
                return "ตามไทป์";
            case ComboType.All:
                return "ทั้งหมด";
            case ComboType.Duplicate:
                return "ซ้ำกัน 2 ใบ ขึ้นไป";
            case ComboType.SameBase:
                return "การ์ดที่ SPARKLE ได้";
            case ComboType.PlatinumS:
                return "แพลทตินั่ม S";
            case ComboType.Platinum:
                return "แพลทตินั่ม";
            case ComboType.GoldPlusS:
                return "โกลด์พลัส S";
            case ComboType.GoldPlus:
                return "โกลด์พลัส";
            case ComboType.GoldS:
                return "โกลด์ S";
            case ComboType.Gold:
                return "โกลด์";
            case ComboType.SilverS:
                return "ซิลเวอร์ S";
            case ComboType.Silver:
                return "ซิลเวอร์";
            case ComboType.BronzeS:
                return "บรอนซ์ S";
            case ComboType.Bronze:
                return "บรอนซ์";
            case ComboType.SpecialCard:
                return "การ์ดสำหรับฝึก";
            case ComboType.Vocalist:
                return "นักร้อง";
            case ComboType.VarietyIdol:
                return "วาไรตี้";
            case ComboType.Model:
                return "นางแบบ";
            case ComboType.Player:
                return "นักดนตรี";
            case ComboType.Dancer:
                return "นักเต้น";
            case ComboType.NoType:
                return "โนไทป์";
            case ComboType.GodVoice:
                return "ก็อดวอยซ์";
            case ComboType.Comedienne:
                return "นักแสดงตลก";
            case ComboType.Actress:
                return "นักแสดง";
            case ComboType.StarPlayer:
                return "นักดนตรีซูเปอร์สตาร์";
            case ComboType.Trickster:
                return "ทริคสเตอร์";
            case ComboType.RecoveryItem:
                return "ไอเทมฟื้นฟู";
            case ComboType.ProduceItem:
                return "ไอเทมอัพเกรด";
            case ComboType.Ticket:
                return "ตั๋ว";
            case ComboType.EventItem:
                return "ไอเทมอีเวนท์";
            case ComboType.OtherItem:
                return "ไอเทมอื่น ๆ";
            case ComboType.Money:
                return "G";
            case ComboType.FriendPoint:
                return "เฟรนด์P";
            case ComboType.SeventhCoin:
                return "เซเว่นคอยน์";
            case ComboType.SeventhPoint:
                return "เซเว่นพอยต์";
            case ComboType.Ornament:
                return "ไอเทมเสริม";
            case ComboType.Character:
                return "ปกติ";
            case ComboType.IngLvDesc:
                return "i-n-g Lv สูง";
            case ComboType.IngLvAsc:
                return "i-n-g Lv ต่ำ";
            case ComboType.TensionDesc:
                return "แรงใจสูง";
            case ComboType.TensionAsc:
                return "แรงใจต่ำ";
            case ComboType.OrnamentAtkDesc:
                return "เพิ่ม ATK มาก";
            case ComboType.OrnamentAtkAsc:
                return "เพิ่ม ATK น้อย";
            case ComboType.OrnamentHpDesc:
                return "เพิ่ม HP มาก";
            case ComboType.OrnamentHpAsc:
                return "เพิ่ม HP น้อย";
            default:
                return Type.ToString();
        }
    }

    /// <summary>
    /// Direction and key getter are chosen once per call, so the returned closure does no switching
    /// per comparison; multiplying by dir flips the key order for descending types.
    /// </summary>
    public Comparison<UserCard> GetOrder()
    {
        var dir = getOrderDirection();
        var target = getCompareTarget();
        return (a, b) =>
        {
            var c = target(a).CompareTo(target(b));
            // On equal keys the cardId order is reversed against dir: with dir 1 a card with
            // cardId 9 sorts before cardId 4, and with dir -1 cardId 4 comes first.
            if (c == 0) return dir * b.cardId.CompareTo(a.cardId);
            return dir * c;
        };
    }

    /// <summary>
    /// Returns 1 (ascending) only for the Asc types and TypeOrder; every other type, including
    /// GetDateDesc and all non-sort types, gets -1.
    /// </summary>
    private int getOrderDirection()
    {
        switch (Type)
        {
            case ComboType.RarityAsc:
            case ComboType.AtkAsc:
            case ComboType.HpAsc:
            case ComboType.LvAsc:
            case ComboType.CpAsc:
            case ComboType.IntimateAsc:
            case ComboType.TypeOrder:
                return 1;
            default:
                return -1;
        }
    }

    /// <summary>
    /// Keys read directly from the UserCard are handled here; rarity, cost, type order and any
    /// other type go through the card master getter.
    /// </summary>
    public Func<UserCard, IComparable> getCompareTarget()
    {
        switch (Type)
        {
            case ComboType.GetDateDesc:
                return c => c.userCardId;
            case ComboType.AtkDesc:
            case ComboType.AtkAsc:
                return c => c.atk;
            case ComboType.HpDesc:
            case ComboType.HpAsc:
                return c => c.hp;
            case ComboType.LvDesc:
            case ComboType.LvAsc:
                return c => c.level;
            case ComboType.IntimateDesc:
            case ComboType.IntimateAsc:
                // The product is widened to long before multiplying. Example: 3 points with
                // MaxIntimate 50 gives 30050, which beats 2 points with MaxIntimate 9999 at 29999.
                return c => c.intimatePoint * (long)IntimateSortPriority + c.Master.MaxIntimate;
            default:
                var masterGetter = getCardMasterCompareTarget();
                return c => masterGetter(c.Master);
        }
    }

    /// <summary>
    /// Shared by getCompareTarget's default branch and GetPresentIdolOrder, which has no UserCard
    /// and so relies on these master-only keys, including the CardId key for intimacy types.
    /// </summary>
    private Func<CardMaster, IComparable> getCardMasterCompareTarget()
    {
        switch (Type)
        {
            case ComboType.RarityDesc:
            case ComboType.RarityAsc:
                return c => c.Rarity.GetOrder();
            case ComboType.CpDesc:
            case ComboType.CpAsc:
                return c => c.Cost;
            case ComboType.IntimateDesc:
            case ComboType.IntimateAsc:
                return c => c.CardId;
            case ComboType.TypeOrder:
                return c => getCardTypeOrder(c.CardTypeId);
            default:
                return c => c.CardId;
        }
    }

    /// <summary>
    /// Checks run in order: rarity flag, type flag, Duplicate, then SameBase; any other type
    /// returns null rather than a pass-all filter.
    /// </summary>
    public CardFilter GetFilter()
    {
        if (Category.Contains(ComboCategory.Rarity))
        {
            // ToEnum parses the ComboType member name, for example Gold, as a Rarity member, and
            // the filter compares its integer value exactly with RarityId.
            var rarity = (int)Type.ToString().ToEnum<Rarity>();
            return (list, c) => c.Master.RarityId == rarity;
        }
        if (Category.Contains(ComboCategory.Type))
        {
            var t = (int)Type.ToString().ToEnum<CardType>();
            return (list, c) => c.Master.CardTypeId == t;
        }
        if (Type == ComboType.Duplicate)
        {
            // Counts matching cardIds across the whole list for each card, so the card itself
            // counts once and one more copy is needed to pass.
            return (list, c) => list.Count(uc => uc.cardId == c.cardId) >= 2;
        }
        if (Type == ComboType.SameBase)
        {
            // The base card is looked up once, when the filter is built, from the GroupLessonBase
            // session value (default 0); First throws if no user card has that id.
            var id = Player.Instance.GetSession(SessionKey.GroupLessonBase, 0L);
            var card = Player.Instance.UserCardList.First(c => c.userCardId == id);
            return (list, c) => card.CalculateSparkleProbability(c.Master) > 0;
        }
        return null;
    }

    /// <summary>
    /// Each kana type selects names by the first character of SortName; non-name types return a
    /// filter that accepts every character.
    /// </summary>
    public Func<CharacterMaster, bool> GetNameFilter()
    {
        switch (Type)
        {
            case ComboType.あ:
                return nameFilter('あ', 'か');
            case ComboType.か:
                return nameFilter('か', 'さ');
            case ComboType.さ:
                return nameFilter('さ', 'た');
            case ComboType.た:
                return nameFilter('た', 'な');
            case ComboType.な:
                return nameFilter('な', 'は');
            case ComboType.は:
                return nameFilter('は', 'ま');
            case ComboType.ま:
                return nameFilter('ま', 'や');
            case ComboType.や:
                return nameFilter('や', 'ら');
            case ComboType.ら:
                return nameFilter('ら', 'わ');
            case ComboType.わ:
                return nameFilter('わ', 'ん');
            default:
                return c => true;
        }
    }

    /// <summary>
    /// The range is half-open on character code: for か with next さ, any first character from か up
    /// to but not including さ passes, so が also falls in it.
    /// </summary>
    private Func<CharacterMaster, bool> nameFilter(char start, char next)
    {
        return c => {
            // SortName must be non-empty, or indexing element 0 throws.
            var ch = c.SortName[0];
            return start <= ch && ch < next;
        };
    }

    public PresentFilter GetPresentFilter()
    {
        // All is tested first because its category flags are checked by no later branch, and it
        // must accept every present.
        if (Type == ComboType.All)
        {
            return (list, p) => true;
        }
        if (Category.Contains(ComboCategory.Rarity))
        {
            var rarity = (int)Type.ToString().ToEnum<Rarity>();
            // Accepts a present whose card rarity id is either r or r + 1, so one rarity choice
            // also matches the id right above it.
            return (list, p) => p.RewardData.CardMaster.RarityId == rarity || p.RewardData.CardMaster.RarityId == rarity + 1;
        }
        if (Type == ComboType.SpecialCard)
        {
            return (list, p) => p.RewardData.CardMaster.Cost >= 999;
        }
        // This range test depends on RecoveryItem through OtherItem being declared consecutively
        // in ComboType; reordering the enum changes which types reach the item filter.
        if (ComboType.RecoveryItem <= Type && Type <= ComboType.OtherItem)
        {
            return getPresentItemFilter();
        }
        switch (Type)
        {
            case ComboType.Money:
                return (list, p) => p.RewardData.Type == RewardType.Money;
            case ComboType.FriendPoint:
                return (list, p) => p.RewardData.Type == RewardType.FriendPoint;
            case ComboType.SeventhCoin:
                return (list, p) => p.RewardData.Type == RewardType.SeventhCoin;
            case ComboType.SeventhPoint:
                return (list, p) => p.RewardData.Type == RewardType.SeventhPoint;
            case ComboType.Ornament:
                return (list, p) => p.RewardData.Type == RewardType.Ornament;
            default:
                return (list, p) => true;
        }
    }

    /// <summary>
    /// Type is read inside the closure for each present, mapping each item ComboType to the
    /// ItemCategory it stands for.
    /// </summary>
    private PresentFilter getPresentItemFilter()
    {
        return (list, p) =>
        {
            var category = (ItemCategory)p.RewardData.ItemMaster.ItemCategory;
            switch (Type)
            {
                case ComboType.RecoveryItem:
                    return category == ItemCategory.Recovery;
                case ComboType.ProduceItem:
                    return category == ItemCategory.ProduceItem;
                case ComboType.Ticket:
                    return category == ItemCategory.Ticket;
                case ComboType.EventItem:
                    return category == ItemCategory.EventItem;
                case ComboType.OtherItem:
                    return category == ItemCategory.Other;
                default:
                    return true;
            }
        };
    }

    /// <summary>
    /// Same scheme as GetOrder, applied to the CardMaster of each present's reward, with ties
    /// broken by master CardId reversed against dir.
    /// </summary>
    public Comparison<PresentListData> GetPresentIdolOrder()
    {
        var dir = getOrderDirection();
        var targetGetter = getCardMasterCompareTarget();
        return (a, b) =>
        {
            var am = a.RewardData.CardMaster;
            var bm = b.RewardData.CardMaster;
            var c = targetGetter(am).CompareTo(targetGetter(bm));
            if (c == 0) return dir * bm.CardId.CompareTo(am.CardId);
            return dir * c;
        };
    }

    /// <summary>
    /// Worked values: typeId 11 gives 0, ids 1 to 5 give 2, 4, 6, 8, 10, and ids 6 to 10 give 1, 3,
    /// 5, 7, 9, so ascending order runs 11, 6, 1, 7, 2 and so on.
    /// </summary>
    private int getCardTypeOrder(int typeId)
    {
        if (typeId == 11) return 0;
        if (typeId <= 5) return typeId * 2;
        var order = typeId - 5;
        return order * 2 - 1;
    }

    /// <summary>
    /// Character, IngLvAsc and TensionAsc sort ascending; every other type sorts descending.
    /// </summary>
    public Comparison<IngCharacter> GetCharacterOrder()
    {
        var dir = 1;
        switch (Type)
        {
            case ComboType.Character:
            case ComboType.IngLvAsc:
            case ComboType.TensionAsc:
                dir = 1;
                break;
            default:
                dir = -1;
                break;
        }
        var target = getCharacterCompareTarget();
        return (a, b) =>
        {
            var c = target(a).CompareTo(target(b));
            // The EpisodeSortId tie-break is not multiplied by dir, so ties always come out
            // ascending.
            if (c == 0) return a.Master.EpisodeSortId.CompareTo(b.Master.EpisodeSortId);
            return dir * c;
        };
    }

    private Func<IngCharacter, IComparable> getCharacterCompareTarget()
    {
        switch (Type)
        {
            case ComboType.IngLvDesc:
            case ComboType.IngLvAsc:
                return c => c.ingPoint;
            case ComboType.TensionDesc:
            case ComboType.TensionAsc:
                return c => c.tension;
            default:
                return c => c.Master.EpisodeSortId;
        }
    }

    /// <summary>
    /// Ascending only for OrnamentAtkAsc, OrnamentHpAsc and RarityAsc; all other types, including
    /// the default userOrnamentId key, sort descending.
    /// </summary>
    public Comparison<OrnamentListData> GetOrnamentOrder()
    {
        var dir = 1;
        switch (Type)
        {
            case ComboType.OrnamentAtkAsc:
            case ComboType.OrnamentHpAsc:
            case ComboType.RarityAsc:
                dir = 1;
                break;
            default:
                dir = -1;
                break;
        }
        var target = getOrnamentCompareTarget();
        return (a, b) =>
        {
            var c = target(a).CompareTo(target(b));
            // Ties fall to ornamentId, which is still signed by dir; only if that also ties are
            // the owning characters compared, always ascending.
            if (c == 0)
            {
                c = a.Data.ornamentId.CompareTo(b.Data.ornamentId);
                if (c == 0)
                {
                    // A characterId of 0 or below counts as 0 and skips the CharacterMaster lookup
                    // entirely.
                    var ac = a.Data.characterId <= 0 ? 0 : a.Data.CharacterMaster.EpisodeSortId;
                    var bc = b.Data.characterId <= 0 ? 0 : b.Data.CharacterMaster.EpisodeSortId;
                    return ac.CompareTo(bc);
                }
            }
            return dir * c;
        };
    }

    /// <summary>
    /// Rarity is compared as the master's Rarity value itself, unlike cards, which compare
    /// Rarity.GetOrder().
    /// </summary>
    private Func<OrnamentListData, IComparable> getOrnamentCompareTarget()
    {
        switch (Type)
        {
            case ComboType.RarityDesc:
            case ComboType.RarityAsc:
                return c => c.Data.Master.Rarity;
            case ComboType.OrnamentAtkDesc:
            case ComboType.OrnamentAtkAsc:
                return c => c.Data.Master.Atk;
            case ComboType.OrnamentHpDesc:
            case ComboType.OrnamentHpAsc:
                return c => c.Data.Master.Hp;
            default:
                return c => c.Data.userOrnamentId;
        }
    }
}
