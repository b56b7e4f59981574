/*
 * Defines read-only master-data row types, each a MasterBase subclass with private setters, plus
 * helpers that turn row values into asset file names, colors, compatibility results and popups.
 * Lookups go through the base's Load, Find and FindAll; every GetByPK scans Load() linearly with
 * FirstOrDefault, so a missing key returns null. Most GetByPK methods read only values[0], while a
 * few combine two values into one key. VoiceDownloadMaster goes beyond data: it checks local
 * files, shows SimplePopup confirmations that either delete files or load the Download scene, and
 * downloads audio through ApiClient and ResourceManager coroutines.
 */
using Donuts;
using Donuts.Network;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

//*-------------------------------------------------------------------
// コンボマスタ
//*-------------------------------------------------------------------
public class ComboMaster : MasterBase<ComboMaster>
{
    /// <summary>コンボID</summary>
    public int ComboId { get; private set; }
    /// <summary>コンボ名</summary>
    public string ComboName { get; private set; }
    /// <summary>メッセージ</summary>
    public string Description { get; private set; }
    /// <summary>効果種別</summary>
    public int Effect { get; private set; }
    /// <summary>効果パラメータ１</summary>
    public int EffectParam_1 { get; private set; }
    /// <summary>効果パラメータ２</summary>
    public int EffectParam_2 { get; private set; }
    /// <summary>判定条件</summary>
    public int Condition { get; private set; }
    /// <summary>判定数１</summary>
    public int CardNum_1 { get; private set; }
    /// <summary>判定数２</summary>
    public int CardNum_2 { get; private set; }
    /// <summary>種類</summary>
    public int Kind { get; private set; }
    /// <summary>優先順位</summary>
    public int Priority { get; private set; }
    /// <summary>削除フラグ</summary>
    public int DeleteFlg { get; private set; }

    /// <summary>
    /// 主キーでデータを返す
    /// </summary>
    public static ComboMaster GetByPK(params long[] values)
    {
        // Only values[0] is read and compared as a long against ComboId; calling with no arguments
        // throws IndexOutOfRangeException, and any extra values are ignored. The other single-key
        // GetByPK methods in this file follow the same pattern.
        return ComboMaster.Load().FirstOrDefault(d => d.ComboId == (long)values[0]);
    }
}

//*-------------------------------------------------------------------
// 進化マスタ
//*-------------------------------------------------------------------
public class EvolutionMaster : MasterBase<EvolutionMaster>
{
    /// <summary>進化ID</summary>
    public int EvolutionId { get; private set; }
    /// <summary>ベースカードID(in)</summary>
    public int BaseCardId { get; private set; }
    /// <summary>素材カードID(in)</summary>
    public int MaterialCardId { get; private set; }
    /// <summary>進化後カードID(out)</summary>
    public int EvolutionCardId { get; private set; }
    /// <summary>削除フラグ</summary>
    public int DeleteFlg { get; private set; }

    /// <summary>
    /// 主キーでデータを返す
    /// </summary>
    public static EvolutionMaster GetByPK(params long[] values)
    {
        return EvolutionMaster.Load().FirstOrDefault(d => d.EvolutionId == (long)values[0]);
    }

    public static EvolutionMaster GetById(long baseId, long partnerId)
    {
        // Matches on the base/material card pair rather than on EvolutionId, using the base
        // class's Find instead of the Load scan that GetByPK uses; argument order matters, since
        // swapping the two IDs looks for a different row.
        return EvolutionMaster.Find(m => m.BaseCardId == baseId && m.MaterialCardId == partnerId);
    }
}

//*-------------------------------------------------------------------
// カード・タイプマスター
//*-------------------------------------------------------------------
public class CardTypeMaster : MasterBase<CardTypeMaster>
{
    /// <summary>最終的に作られるカードの種類</summary>
    public const int TypeGroupNum = 5;

    /// <summary>カードタイプID</summary>
    public int CardTypeId { get; private set; }
    /// <summary>タイプ名</summary>
    public string TypeName { get; private set; }
    /// <summary>説明文</summary>
    public string Description { get; private set; }
    /// <summary>ライブ報酬計算に使うクラスID</summary>
    public int Class { get; private set; }
    /// <summary>削除フラグ</summary>
    public int DeleteFlg { get; private set; }

    /// <summary>
    /// 主キーでデータを返す
    /// </summary>
    public static CardTypeMaster GetByPK(params long[] values)
    {
        return CardTypeMaster.Load().FirstOrDefault(d => d.CardTypeId == (long)values[0]);
    }

    /// <summary>
    /// Computed from CardTypeId on every access; nothing is cached on the row.
    /// </summary>
    public LiveCardType LiveCardType { get { return ToLiveCardType(CardTypeId); } }
    public static LiveCardType ToLiveCardType(long typeId)
    {
        // ID 11 is special-cased to notype; every other ID folds into groups of TypeGroupNum (5)
        // through (id - 1) % 5 + 1. For example, 1 gives 1, 5 gives 5, 6 gives 1 and 7 gives 2. ID
        // 0 gives 0, because C# keeps the sign in -1 % 5.
        return typeId == 11 ? global::LiveCardType.notype : (LiveCardType)((typeId - 1) % TypeGroupNum + 1);
    }

    public string GetColorName()
    {
        return CardTypeMaster.GetColorName(CardTypeId);
    }

    public static string GetColorName(long cardTypeId)
    {
        // The card types are paired so that both members of a pair share one color name. NoType
        // and any value not listed fall through to string.Empty, so callers should treat an empty
        // result as "no color".
        switch ((CardType)cardTypeId)
        {
            case CardType.Vocalist: case CardType.GodVoice: return "red";
            case CardType.VarietyIdol: case CardType.Comedienne: return "purple";
            case CardType.Model: case CardType.Actress: return "green";
            case CardType.Player: case CardType.StarPlayer: return "yellow";
            case CardType.Dancer: case CardType.Trickster: return "blue";
            case CardType.NoType: 
            default: return string.Empty;
        }
    }

    public CardCompatibility GetCardCompatibility(LiveCardType type)
    {
        // A notype argument is checked first, so it yields None whatever this row's own type is.
        if (type == global::LiveCardType.notype) return CardCompatibility.None;

        switch (LiveCardType)
        {
            // The vocal/dancer pairing is decided here before the difference test below. Only the
            // returning directions exit early; the other cases break and fall through to the
            // difference check.
            case global::LiveCardType.notype: return CardCompatibility.None;
            case global::LiveCardType.vocal: if (type == global::LiveCardType.dancer) return CardCompatibility.Bad; break;
            case global::LiveCardType.dancer: if (type == global::LiveCardType.vocal) return CardCompatibility.Good; break;
        }

        // The result is the argument's enum value minus this row's own value: +1 is Good and -1 is
        // Bad. For example, own value 2 against argument 3 gives sa = 1, so Good, and 3 against 2
        // gives Bad. Any other distance, including equal types, is None.
        int sa = (int)type - (int)LiveCardType;
        if (sa == +1) return CardCompatibility.Good;
        if (sa == -1) return CardCompatibility.Bad;
        return CardCompatibility.None;
    }
}

//*-------------------------------------------------------------------
// レアリティマスター
//*-------------------------------------------------------------------
public class RarityMaster : MasterBase<RarityMaster>
{
    public int[] RaritySalePriceBase = new [] { 2000, 50, 100, 200, 400, 1000, 2000, 2000, 4000, 1500, 3000 };

    /// <summary>レアリティID</summary>
    public int RarityId { get; private set; }
    /// <summary>レアリティ名</summary>
    public string RarityName { get; private set; }
    /// <summary>経験値の倍率</summary>
    public float ExpCoefficient { get; private set; }
    /// <summary>削除フラグ</summary>
    public int DeleteFlg { get; private set; }

    /// <summary>
    /// 主キーでデータを返す
    /// </summary>
    public static RarityMaster GetByPK(params long[] values)
    {
        return RarityMaster.Load().FirstOrDefault(d => d.RarityId == (long)values[0]);
    }

    /// <summary>
    /// 略称を取得
    /// </summary>
    public string GetShortName()
    {
        string[] RarityShortName = { "B", "BS", "S", "SS", "G", "GS", "P", "PS", "G+", "GS+" };
        // Maps RarityId 1 to "B", 2 to "BS" and so on by index RarityId - 1. An ID below 1 or
        // above the ten entries throws IndexOutOfRangeException. The array is rebuilt on each
        // call.
        return RarityShortName[RarityId - 1];
    }
}

//*-------------------------------------------------------------------
// プレイヤーレベル経験値マスタ
//*-------------------------------------------------------------------
public class UserLevelMaster : MasterBase<UserLevelMaster>
{
    /// <summary>レベル</summary>
    public int Level { get; private set; }
    /// <summary>必要経験値</summary>
    public int NecessaryExp { get; private set; }
    /// <summary>累計経験値</summary>
    public int AccumulateExp { get; private set; }
    /// <summary>最大相棒数</summary>
    public int MaxFriendNum { get; private set; }
    /// <summary>削除フラグ</summary>
    public int DeleteFlg { get; private set; }

    /// <summary>
    /// 主キーでデータを返す
    /// </summary>
    public static UserLevelMaster GetByPK(params long[] values)
    {
        return UserLevelMaster.Load().FirstOrDefault(d => d.Level == (long)values[0]);
    }
}

//*-------------------------------------------------------------------
// コレクションアイテムマスター
//*-------------------------------------------------------------------
public class CollectionItemMaster : MasterBase<CollectionItemMaster>
{
    /// <summary>コレクションアイテムID</summary>
    public int CollectionItemId { get; private set; }
    /// <summary>コレクションセットID</summary>
    public int CollectionSetId { get; private set; }
    /// <summary>コレクションアイテム名</summary>
    public string CollectionItemName { get; private set; }
    /// <summary>削除フラグ</summary>
    public int DeleteFlg { get; private set; }

    /// <summary>
    /// 主キーでデータを返す
    /// </summary>
    public static CollectionItemMaster GetByPK(params long[] values)
    {
        return CollectionItemMaster.Load().FirstOrDefault(d => d.CollectionItemId == (long)values[0]);
    }

    /// <summary>
    /// Per-row cache backing CollectionItemMasterList. It stays null until the first read.
    /// </summary>
    List<CollectionItemMaster> collectionItemMasterList;
    public List<CollectionItemMaster> CollectionItemMasterList
    {
        get
        {
            // On first access, stores every row that shares this item's CollectionSetId, found
            // through FindAll. Later reads return the same list instance, so edits to it are
            // shared by all callers of this row, and a reload of master data is not reflected in
            // it.
            return (collectionItemMasterList != null) ? collectionItemMasterList :
                (collectionItemMasterList = FindAll(m => m.CollectionSetId == CollectionSetId));
        }
    }

    public string GetItemFileName()
    {
        // "D" + 4 builds the format "D4", which zero-pads to four digits: ID 37 gives
        // "collect_0037.jpg". IDs of 10000 and above simply print more digits.
        return "collect_" + CollectionItemId.ToString("D" + 4) + ".jpg";
    }
}

//*-------------------------------------------------------------------
// ショップアイテム詳細マスター
//*-------------------------------------------------------------------
public class ShopItemDetailMaster : MasterBase<ShopItemDetailMaster>
{
    /// <summary>ショップアイテム詳細ID</summary>
    public int ShopItemDetailId { get; private set; }
    /// <summary>ショップアイテムID</summary>
    public int ShopItemId { get; private set; }
    /// <summary>販売アイテム名</summary>
    public string SaleItemName { get; private set; }
    /// <summary>説明文</summary>
    public string Description { get; private set; }
    /// <summary>価格</summary>
    public int Price { get; private set; }
    /// <summary>販売数</summary>
    public int SaleNum { get; private set; }
    /// <summary>削除フラグ</summary>
    public int DeleteFlg { get; private set; }

    /// <summary>
    /// 主キーでデータを返す
    /// </summary>
    public static ShopItemDetailMaster GetByPK(params long[] values)
    {
        return ShopItemDetailMaster.Load().FirstOrDefault(d => d.ShopItemDetailId == (long)values[0]);
    }
}

//*-------------------------------------------------------------------
// ログインボーナスカレンダーマスター
//*-------------------------------------------------------------------
public class LoginBonusCoordinateMaster : MasterBase<LoginBonusCoordinateMaster>
{
    /// <summary>ログインボーナス座標ID</summary>
    public int LoginBonusCoordinateId { get; private set; }
    /// <summary>ログインボーナスID</summary>
    public int LoginBonusId { get; private set; }
    /// <summary>ボーナス対象日(1,2,3...)</summary>
    public int BonusDay { get; private set; }
    /// <summary>シートID</summary>
    public int SheetId { get; private set; }
    /// <summary>座標x</summary>
    public int X { get; private set; }
    /// <summary>座標y</summary>
    public int Y { get; private set; }
    /// <summary>削除フラグ</summary>
    public int DeleteFlg { get; private set; }

    /// <summary>
    /// 主キーでデータを返す
    /// </summary>
    public static LoginBonusCoordinateMaster GetByPK(params long[] values)
    {
        // The key here is the pair LoginBonusId (values[0]) and BonusDay (values[1]), not
        // LoginBonusCoordinateId, so callers must pass two values. The first row matching both is
        // returned.
        return LoginBonusCoordinateMaster.Load().FirstOrDefault(d => d.LoginBonusId == (long)values[0] && d.BonusDay == (long)values[1]);
    }
}

//*-------------------------------------------------------------------
// ログインボーナス詳細マスター
//*-------------------------------------------------------------------
public class LoginBonusDetailMaster : MasterBase<LoginBonusDetailMaster>
{
    /// <summary>ログインボーナス詳細ID</summary>
    public int LoginBonusDetailId { get; private set; }
    /// <summary>ログインボーナスID</summary>
    public int LoginBonusId { get; private set; }
    /// <summary>ボーナス対象日(1,2,3...)</summary>
    public int BonusDay { get; private set; }
    /// <summary>報酬種類(1:アイテム2:カード3:SP4:スタミナ5:プロモーションマーク）</summary>
    public int RewardType { get; private set; }
    /// <summary>報酬ID(itemId/cardId)</summary>
    public int RewardId { get; private set; }
    /// <summary>報酬数量</summary>
    public int RewardNum { get; private set; }
    /// <summary>削除フラグ</summary>
    public int DeleteFlg { get; private set; }

    /// <summary>
    /// 主キーでデータを返す
    /// </summary>
    public static LoginBonusDetailMaster GetByPK(params long[] values)
    {
        return LoginBonusDetailMaster.Load().FirstOrDefault(d => d.LoginBonusDetailId == (long)values[0]);
    }
}

//*-------------------------------------------------------------------
// アイテムマスター
//*-------------------------------------------------------------------
public class ItemMaster : MasterBase<ItemMaster>
{
    /// <summary>アイテムID</summary>
    public int ItemId { get; private set; }
    /// <summary>アイテム名</summary>
    public string ItemName { get; private set; }
    /// <summary>アイテムの説明文</summary>
    public string Description { get; private set; }
    /// <summary>同時に持てる最大数</summary>
    public int MaxNum { get; private set; }
    /// <summary>一覧画面での順番</summary>
    public int Priority { get; private set; }
    /// <summary>アイテムのカテゴリー</summary>
    public int ItemCategory { get; private set; }
    /// <summary>効果の種別</summary>
    public int EffectType { get; private set; }
    /// <summary>効果の種類（EffectType=1〜5のとき）</summary>
    public int EffectKind { get; private set; }
    /// <summary>効果量（EffectType=1のとき）</summary>
    public int Effect { get; private set; }
    /// <summary>最大有効期限（日数）</summary>
    public int LimitTime { get; private set; }
    /// <summary>削除フラグ</summary>
    public int DeleteFlg { get; private set; }

    /// <summary>
    /// 主キーでデータを返す
    /// </summary>
    public static ItemMaster GetByPK(params long[] values)
    {
        return ItemMaster.Load().FirstOrDefault(d => d.ItemId == (long)values[0]);
    }

    public static string GetFileName(long itemId)
    {
        // Static so an image name can be built from an item ID without loading the row. For
        // example, 5 gives "item_0005.jpg".
        return "item_" + itemId.ToString("D" + 4) + ".jpg";
    }

    public string GetItemFileName()
    {
        return GetFileName(ItemId);
    }

    public string GetIconFileName()
    {
        // Same four-digit padding as the image name, with a different prefix and extension: ID 5
        // gives "item_icon_0005.png".
        return "item_icon_" + ItemId.ToString("D" + 4) + ".png";
    }

    public bool IsConsumeItem()
    {
        // Every category other than 99 counts as consumable.
        if (ItemCategory != 99)
        {
            return true;
        }

        // Within category 99, only EffectType 2 is non-consumable. So the method returns false
        // only for the combination category 99 with EffectType 2.
        if (EffectType == 2)
        {
            return false;
        }

        return true;
    }
}

//*-------------------------------------------------------------------
// カードレベル経験値マスタ
//*-------------------------------------------------------------------
public class CardLevelMaster : MasterBase<CardLevelMaster>
{
    /// <summary>カードレベル(ステータス上昇チャンス表のindex)</summary>
    public int Level { get; private set; }
    /// <summary>レアリティID</summary>
    public int RarityId { get; private set; }
    /// <summary>必要経験値</summary>
    public int NecessaryExp { get; private set; }
    /// <summary>累計経験値</summary>
    public int AccumulateExp { get; private set; }
    /// <summary>削除フラグ</summary>
    public int DeleteFlg { get; private set; }

    /// <summary>
    /// 主キーでデータを返す
    /// </summary>
    public static CardLevelMaster GetByPK(params long[] values)
    {
        // Composite key: values[0] is the level and values[1] the rarity, so the same level exists
        // once per rarity.
        return CardLevelMaster.Load().FirstOrDefault(d => d.Level == (long)values[0] && d.RarityId == (long)values[1]);
    }
}

//*-------------------------------------------------------------------
// メンバースキルマスター
//*-------------------------------------------------------------------
public class SkillMemberMaster : MasterBase<SkillMemberMaster>
{
    /// <summary>メンバースキルID</summary>
    public int MemberSkillId { get; private set; }
    /// <summary>スキル名</summary>
    public string SkillName { get; private set; }
    /// <summary>スキルの説明文</summary>
    public string Description { get; private set; }
    /// <summary>スキルの効果</summary>
    public int Effect { get; private set; }
    /// <summary>スキルの効果パラメータ</summary>
    public int EffectParam { get; private set; }
    /// <summary>効果対象</summary>
    public int EffectTarget { get; private set; }
    /// <summary>効果範囲</summary>
    public int EffectRange { get; private set; }
    /// <summary>効果時間（秒）</summary>
    public int EffectLimit { get; private set; }
    /// <summary>発生ターン</summary>
    public int TriggerTurn { get; private set; }
    /// <summary>発生行動</summary>
    public int TriggerAction { get; private set; }
    /// <summary>発生行動のパラメータ</summary>
    public int TriggerActionParam { get; private set; }
    /// <summary>発動有効ターン</summary>
    public int TurnLag { get; private set; }
    /// <summary>削除フラグ</summary>
    public int DeleteFlg { get; private set; }

    /// <summary>
    /// 主キーでデータを返す
    /// </summary>
    public static SkillMemberMaster GetByPK(params long[] values)
    {
        return SkillMemberMaster.Load().FirstOrDefault(d => d.MemberSkillId == (long)values[0]);
    }
}

//*-------------------------------------------------------------------
// リーダースキルマスター
//*-------------------------------------------------------------------
public class SkillLeaderMaster : MasterBase<SkillLeaderMaster>
{
    /// <summary>リーダースキルID</summary>
    public int LeaderSkillId { get; private set; }
    /// <summary>スキル名</summary>
    public string SkillName { get; private set; }
    /// <summary>スキルの説明文</summary>
    public string Description { get; private set; }
    /// <summary>スキルの効果</summary>
    public int Effect { get; private set; }
    /// <summary>スキルの効果値</summary>
    public int EffectParam { get; private set; }
    /// <summary>効果対象</summary>
    public int EffectTarget { get; private set; }
    /// <summary>効果範囲</summary>
    public int EffectRange { get; private set; }
    /// <summary>効果時間（秒）</summary>
    public int EffectLimit { get; private set; }
    /// <summary>発動有効ターン</summary>
    public int TurnLag { get; private set; }
    /// <summary>削除フラグ</summary>
    public int DeleteFlg { get; private set; }

    /// <summary>
    /// 主キーでデータを返す
    /// </summary>
    public static SkillLeaderMaster GetByPK(params long[] values)
    {
        return SkillLeaderMaster.Load().FirstOrDefault(d => d.LeaderSkillId == (long)values[0]);
    }

    public string GetImageFileName()
    {
        // {0:D4} zero-pads the skill ID, so ID 12 gives "battle_leaderskill_0012.png".
        return string.Format("battle_leaderskill_{0:D4}.png", this.LeaderSkillId);
    }
}

//*-------------------------------------------------------------------
// レジェンドシナリオマスター
//*-------------------------------------------------------------------
public class LegendScenarioMaster : MasterBase<LegendScenarioMaster>
{
    /// <summary>レジェンドシナリオID</summary>
    public int LegendScenarioId { get; private set; }
    /// <summary>レジェンドID</summary>
    public int LegendId { get; private set; }
    /// <summary>シナリオ名</summary>
    public string ScenarioName { get; private set; }
    /// <summary>LegendScenarioType</summary>
    public int ScenarioType { get; private set; }
    /// <summary>削除フラグ</summary>
    public int DeleteFlg { get; private set; }

    /// <summary>
    /// 主キーでデータを返す
    /// </summary>
    public static LegendScenarioMaster GetByPK(params long[] values)
    {
        return LegendScenarioMaster.Load().FirstOrDefault(d => d.LegendScenarioId == (long)values[0]);
    }

    public static LegendScenarioMaster GetByLegendId(long legendId, LegendScenarioType type)
    {
        // Finds the scenario for one legend and one LegendScenarioType. The enum is cast to int to
        // match the stored ScenarioType column.
        return LegendScenarioMaster.Find(m => m.LegendId == legendId && m.ScenarioType == (int)type);
    }

    public string GetFileName()
    {
        // Pads LegendId to three digits and ScenarioType to two: legend 7 with type 2 gives
        // "legend_007_02.txt".
        return string.Format("legend_{0:D3}_{1:D2}.txt", LegendId, ScenarioType);
    }
}

//*-------------------------------------------------------------------
// コレクションセットマスター
//*-------------------------------------------------------------------
public class CollectionSetMaster : MasterBase<CollectionSetMaster>
{
    /// <summary>コレクションセットID</summary>
    public int CollectionSetId { get; private set; }
    /// <summary>コレクションセット名</summary>
    public string CollectionSetName { get; private set; }
    /// <summary>報酬カードID</summary>
    public int RewardCardId { get; private set; }
    /// <summary>削除フラグ</summary>
    public int DeleteFlg { get; private set; }

    /// <summary>
    /// 主キーでデータを返す
    /// </summary>
    /// <param name="values">コレクションセットID</param>
    /// <returns>コレクションセットMaster</returns>
    public static CollectionSetMaster GetByPK(params long[] values)
    {
        return CollectionSetMaster.Load().FirstOrDefault(d => d.CollectionSetId == (long)values[0]);
    }
}

//*-------------------------------------------------------------------
// カードメッセージマスター
//*-------------------------------------------------------------------
public class CardMessageMaster : MasterBase<CardMessageMaster>
{
    /// <summary>カードメッセージID</summary>
    public int CardMessageId { get; private set; }									// カードメッセージID
    /// <summary>メッセージタイプ</summary>
    public int MessageType { get; private set; }									// メッセージタイプ（1:自己紹介、2:スカウト時、3:親愛度アップ時）
    /// <summary>メッセージ本文</summary>
    public string Message { get; private set; }										// メッセージ本文
    /// <summary>削除フラグ</summary>
    public int DeleteFlg { get; private set; }										// 削除フラグ

    /// <summary>
    /// 主キーでデータを返す
    /// </summary>
    /// <param name="values">カードメッセージID, メッセージタイプ</param>
    /// <returns>カードメッセージMaster</returns>
    public static CardMessageMaster GetByPK(params long[] values)
    {
        // Despite the single-ID name, the key is the pair CardMessageId (values[0]) and
        // MessageType (values[1]), so one message ID can have one row per message type.
        return CardMessageMaster.Load().FirstOrDefault(d => d.CardMessageId == (long)values[0] && d.MessageType == (long)values[1]);
    }
}

//*-------------------------------------------------------------------
// 地方アイコンマスター
//*-------------------------------------------------------------------
public class MapIconMaster : MasterBase<MapIconMaster>
{
    /// <summary>地方ID</summary>
    public int CityId { get; private set; }
    /// <summary>地方名</summary>
    public string CityName { get; private set; }
    /// <summary>地方の種類</summary>
    public int MapType { get; private set; }
    /// <summary>マップ上での座標（左から）</summary>
    public int PositionX { get; private set; }
    /// <summary>マップ上での座標（上から）</summary>
    public int PositionY { get; private set; }
    /// <summary>SD画像ファイル名</summary>
    public string SdFileName { get; private set; }
    /// <summary>SD画像表示の座標（左から）</summary>
    public int SdX { get; private set; }
    /// <summary>SD画像表示の座標（上から）</summary>
    public int SdY { get; private set; }
    /// <summary>削除フラグ</summary>
    public int DeleteFlg { get; private set; }

    /// <summary>
    /// 主キーでデータを返す
    /// </summary>
    public static MapIconMaster GetByPK(params long[] values)
    {
        return MapIconMaster.Load().FirstOrDefault(d => d.CityId == (long)values[0]);
    }
}

//*-------------------------------------------------------------------
// ボイスダウンロードマスター
//*-------------------------------------------------------------------
public class VoiceDownloadMaster : MasterBase<VoiceDownloadMaster>
{
    /// <summary>
    /// Assumed transfer rates in bytes per second, used only to estimate download times in the
    /// confirmation popup. For example, a 3,000,000-byte download is estimated at 80 s on the first
    /// rate and 6 s on the second.
    /// </summary>
    private const float BytePerSec3G = 37500f;
    private const float BytePerSec4G = 500000f;

    /// <summary>
    /// Values of the Type column. In this file only Scout changes behavior, in GetFileName.
    /// </summary>
    public enum VoiceType
    {
        Scout = 1,
        Memory = 2,
        Legend = 3,
        Mail = 4,
        Intimate = 5,
        Ing = 6,
    };

    /// <summary>タイプ</summary>
    public int Type { get; private set; }
    /// <summary>ID</summary>
    public int Id { get; private set; }
    /// <summary>ダウンロードサイズ</summary>
    public int Size { get; private set; }
    /// <summary>削除フラグ</summary>
    public int DeleteFlg { get; private set; }

    /// <summary>
    /// 主キーでデータを返す
    /// </summary>
    public static VoiceDownloadMaster GetByPK(params long[] values)
    {
        // Composite key of Type (values[0]) and Id (values[1]); the same Id can appear under
        // several types.
        return VoiceDownloadMaster.Load().FirstOrDefault(d => d.Type == (long)values[0] && d.Id == (long)values[1]);
    }

    public string GetFileName()
    {
        // The AcbNameMaster row for this Type supplies the file-name prefix (Label) and the
        // zero-pad width (Digit). If no row exists, map is null and the concatenation below
        // throws.
        var map = AcbNameMaster.GetByPK(Type);
        // For Scout rows, Id is a StoryEpisodeMaster key and that episode's VoiceId becomes the
        // number in the file name. Other types use Id directly.
        var intput = (Type != (long)VoiceType.Scout) ? Id : StoryEpisodeMaster.GetByPK(Id).VoiceId;
        // For example, with Label L, Digit 3 and a number of 5, the name is "L_005.acb".
        return map.Label + "_" + intput.ToString("D" + map.Digit) + ".acb";
    }

    public string GetLocalFileName()
    {
        // The local path is the ResourceManager's LocalFilePath joined directly to the file name
        // with no separator added, so LocalFilePath must already end with one.
        return ResourceManager.Instance.LocalFilePath + GetFileName();
    }

    public bool IsDownloaded()
    {
        // Presence of the file is the only download check; size and content are not verified.
        return System.IO.File.Exists(GetLocalFileName());
    }

    public void ShowConfirmPopup(Action onChangeState)
    {
        // Wraps this row in a one-element list so a single voice follows the same popup flow as a
        // batch.
        ShowConfirmPopup(new List<VoiceDownloadMaster> { this }, onChangeState: onChangeState);
    }

    public static void ShowConfirmPopup(List<VoiceDownloadMaster> targets, string episodeName = null, Action onChangeState = null)
    {
        // Converts bytes to megabytes rounded up to one decimal place. For example, 3,000,000
        // bytes is 2.861 MB, times 10 is 28.61, ceiling 29, so 2.9.
        Func<int, float> toMB = (int s) => Mathf.Ceil((s / (1024f * 1024f)) * 10) / 10f;

        // Determines which branch runs: if any target is missing locally, the popup offers a
        // download of only those missing files; otherwise it offers deletion of all of them.
        var noDownloadList = targets.Where(t => !t.IsDownloaded()).ToList();
        if (noDownloadList.Count == 0)
        {
            BasePopUp<SimplePopup>.CreateInstance((popup) =>
            {
                // The message variant depends on the count of targets (one versus several), and
                // the total size and count fill the message.
                var msg = targets.Count <= 1 ? MessageID.VoiceDeleteConfirm : MessageID.VoiceDeleteConfirm2;
                popup.AddTopInformation(msg, toMB(targets.Sum(d => d.Size)), targets.Count);
                popup.AddButton(MessageID.ButtonLabelYes, () => {
                    // Deletes every target's local file and then notifies onChangeState. Choosing
                    // No passes a null action, so it changes nothing.
                    targets.ForEach(t =>{ File.Delete(t.GetLocalFileName()); });
                    if (onChangeState != null)
                    {
                        onChangeState();
                    }
                }, MessageID.ButtonLabelNo, null);
            }, PopUpAlphaType.Light);
        }
        else
        {
            BasePopUp<SimplePopup>.CreateInstance((popup) =>
            {
                // Size and time estimates cover only files still missing, not all targets.
                var sum = noDownloadList.Sum(d => d.Size);
                var msg = noDownloadList.Count <= 1 ? MessageID.VoiceDownloadConfirm : MessageID.VoiceDownloadConfirm2;
                // When an episode name is given, it is quoted on its own line above the message.
                // The message receives the size in MB, estimated times at both rates, and the
                // count of missing files.
                var str = (episodeName == null ? string.Empty : ("\"" + episodeName + "\"\n")) +
                    (
                        MessageManager.GetMessage(msg, toMB(sum) ,
                            getTimeString((float)sum / BytePerSec3G),
                            getTimeString((float)sum / BytePerSec4G),
                            noDownloadList.Count)
                    );
                popup.AddTopInformation(str, 24, HelpHintID.None, true);
                popup.AddButton(MessageID.ButtonLabelYes, () =>
                {
                    // Hands the missing rows to the Download scene. Saving files and any state
                    // callback are left to that scene, so onChangeState is not called on this
                    // path.
                    var param = new DownloadLoadParameter(noDownloadList);
                    SceneManager.Instance.LoadScene(Scene.Download, param);
                }, MessageID.ButtonLabelNo, null);
            }, PopUpAlphaType.Light);
        }

    }

    /// <summary>
    /// Rounds an estimate for display. Under 10 s it shows whole seconds rounded up. From 10 s up
    /// to 50 s it rounds up to tens of seconds by appending "0" to the tens digit: 23 s gives
    /// ceil(2.3) = 3, shown as "30". At 50 s and above it shows whole minutes rounded up: 80 s
    /// gives 2.
    /// </summary>
    private static string getTimeString(float second)
    {
        if (second < 10f)
        {
            return Mathf.CeilToInt(second) + " วินาที";
        }
        if (second < 50f)
        {
            return Mathf.CeilToInt(second / 10f) + "0 วินาที";
        }
        return Mathf.CeilToInt(second / 60f) + " นาที";
    }

    public void DownloadVoice(MonoBehaviour target, Action onFinish, Action onError)
    {
        // Asks the server for the download location. The file itself is fetched only after this
        // request succeeds.
        var req = ApiClient.Instance.MakeRequest<NetworkModel.ResDownloadVoice>();
        req.OnSuccess += (res) =>
        {
            // Runs the response's revision check before using the returned path.
            res.CheckRevision(null);
            // The random value appended as a query string makes each request URL different, so an
            // earlier cached response is not reused.
            var path = res.path + this.GetFileName () + "?" + UnityEngine.Random.value;
            target.StartCoroutine(ResourceManager.Instance.DownloadResource(path, (www) =>
            {
                // Overwrites any existing local file with the downloaded bytes, then calls
                // onFinish. Without this write, IsDownloaded would still report false.
                File.WriteAllBytes(GetLocalFileName(), www.bytes);
                onFinish();
            }));
        };

		// Removes the request's default error handler so that only the caller's onError runs on
		// failure. The error argument is discarded.
		req.OnError -= (req.DefaultError);
		req.OnError += (_) =>
		{
            onError();
        };

        // Both coroutines run on the given MonoBehaviour, so they stop if that object is disabled
        // or destroyed, and then neither onFinish nor onError is called.
        target.StartCoroutine(req.Connect());
    }
}

//*-------------------------------------------------------------------
// ショップアイテムマスター
//*-------------------------------------------------------------------
public class ShopItemMaster : MasterBase<ShopItemMaster>
{
    /// <summary>ショップアイテムID</summary>
    public int ShopItemId { get; private set; }
    /// <summary>商品カテゴリー</summary>
    public int ShopCategory { get; private set; }
    /// <summary>販売区分</summary>
    public int SaleType { get; private set; }
    /// <summary>所有アイテムID</summary>
    public int ItemId { get; private set; }
    /// <summary>ショップアイテム名</summary>
    public string ShopItemName { get; private set; }
    /// <summary>説明文</summary>
    public string Description { get; private set; }
    /// <summary>購入単位</summary>
    public int PriceType { get; private set; }
    /// <summary>価格</summary>
    public int Price { get; private set; }
    /// <summary>優先順位</summary>
    public int Priority { get; private set; }
    /// <summary>開始時間</summary>
    public int StartTime { get; private set; }
    /// <summary>終了時間</summary>
    public int EndTime { get; private set; }
    /// <summary>削除フラグ</summary>
    public int DeleteFlg { get; private set; }

    /// <summary>
    /// 主キーでデータを返す
    /// </summary>
    public static ShopItemMaster GetByPK(params long[] values)
    {
        return ShopItemMaster.Load().FirstOrDefault(d => d.ShopItemId == (long)values[0]);
    }
}
