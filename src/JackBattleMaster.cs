/*
 * Defines read-only row types for one group of master data: characters (each tied to a TeamId and
 * an image CardId), teams, gimmicks with a money cost and an effect type/value, sites with a Type
 * and screen coordinates, and lines that link two site IDs. Every type inherits loading from
 * MasterBase and exposes a GetByPK that scans Load() with FirstOrDefault, so an unknown key
 * returns null and callers must check. Site names do not come from the data row; they are resolved
 * through MessageManager at read time.
 */
using UnityEngine;
using System.Linq;

public class JackCharacterMaster : MasterBase<JackCharacterMaster>
{
    /// <summary>キャラクターID</summary>
	public int CharacterId { get; private set; }
	/// <summary>チームID</summary>
	public int TeamId { get; private set; }
	/// <summary>表示順</summary>
	public int Lineup { get; private set; }
	/// <summary>イメージ画像のカードID</summary>
	public int CardId { get; private set; }
	/// <summary>説明文</summary>
	public string Description { get; private set; }

    /// <summary>
    /// 主キーでデータを返す
    /// </summary>
    public static JackCharacterMaster GetByPK(long value)
    {
        // A linear scan over all loaded rows on every call; the long argument is compared against
        // the int column, so values outside int range simply find no row.
        return JackCharacterMaster.Load().FirstOrDefault(d => d.CharacterId == value);
    }
}
public class JackTeamMaster : MasterBase<JackTeamMaster>
{
    /// <summary>チームID</summary>
	public int TeamId { get; private set; }
	/// <summary>チーム名</summary>
	public string Name { get; private set; }

    /// <summary>
    /// 主キーでデータを返す
    /// </summary>
    public static JackTeamMaster GetByPK(long value)
    {
        return JackTeamMaster.Load().FirstOrDefault(d => d.TeamId == value);
    }
}
public class JackBattleGimmickMaster : MasterBase<JackBattleGimmickMaster>
{
    /// <summary>演出ID</summary>
	public int GimmickId { get; private set; }
	/// <summary>演出名</summary>
	public string Name { get; private set; }
	/// <summary>使用金額</summary>
	public int UseMoney { get; private set; }
	/// <summary>効果種別</summary>
	public int EffectType { get; private set; }
	/// <summary>効果値</summary>
	public int EffectValue { get; private set; }

    /// <summary>
    /// 主キーでデータを返す
    /// </summary>
    public static JackBattleGimmickMaster GetByPK(long value)
    {
        return JackBattleGimmickMaster.Load().FirstOrDefault(d => d.GimmickId == value);
    }
}
public class JackSiteMaster : MasterBase<JackSiteMaster>
{
    /// <summary>駅のID</summary>
	public int SiteId { get; private set; }
	/// <summary>種別(マスの種類)</summary>
	public int Type { get; private set; }
	/// <summary>画面表示位置(座標) x座標</summary>
	public int PositionX { get; private set; }
	/// <summary>画面表示位置(座標) y座標</summary>
	public int PositionY { get; private set; }

    public string Name
    {
        get
        {
            // The message ID is derived by adding the site's Type to the JackHomeSiteName enum
            // value, e.g. Type 2 reads JackHomeSiteName + 2, and SiteId is passed as the message
            // argument, so each site type needs its own consecutive message entry. The lookup runs
            // on every read.
            return MessageManager.GetMessage((MessageID)((int)MessageID.JackHomeSiteName + Type), SiteId);
        }
    }

    /// <summary>
    /// 主キーでデータを返す
    /// </summary>
    public static JackSiteMaster GetByPK(long value)
    {
        return JackSiteMaster.Load().FirstOrDefault(d => d.SiteId == value);
    }
}
/// <summary>
/// A line row is only a pair of site IDs; nothing here checks that both IDs exist as JackSiteMaster
/// rows or decides which end is the start.
/// </summary>
public class JackLineMaster : MasterBase<JackLineMaster>
{
    /// <summary>路線ID</summary>
	public int LineId { get; private set; }
	/// <summary>駅ID1</summary>
	public int SiteId1 { get; private set; }
	/// <summary>駅ID2</summary>
	public int SiteId2 { get; private set; }

    /// <summary>
    /// 主キーでデータを返す
    /// </summary>
    public static JackLineMaster GetByPK(long value)
    {
        return JackLineMaster.Load().FirstOrDefault(d => d.LineId == value);
    }
}
