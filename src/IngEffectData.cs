/*
 * Holds the HP and attack bonuses a character gets from its level and from ornaments, kept as
 * separate parts that HP and Atk add together. UpdateLevelEffect copies values from a level master
 * row, UpdateOrnamentEffect sums over the player's ornaments for the character, and
 * GetDisplayString formats a bonus as a percentage label.
 */
using System.Linq;
using NetworkModel;

/// <summary>
/// アイング編成によるステータス上昇効果を保持するクラス
/// </summary>
public class IngEffectData
{
    /// <summary> レベルによるHP上昇値 </summary>
    public int LevelEffectHP { get; private set; }
    /// <summary> レベルによる攻撃力上昇値 </summary>
    public int LevelEffectAtk { get; private set; }
    /// <summary> オーナメント編成によるHP上昇値 </summary>
    public int OrnamentEffectHP { get; private set; }
    /// <summary> オーナメント編成による上昇値 </summary>
    public int OrnamentEffectAtk { get; private set; }
    /// <summary> 編成効果によるHP上昇値 </summary>
    public int HP { get { return this.LevelEffectHP + this.OrnamentEffectHP; } }
    /// <summary> 編成効果による攻撃力上昇値 </summary>
    public int Atk { get { return this.LevelEffectAtk + this.OrnamentEffectAtk; } }
    /// <summary> 上昇値が最大値かどうか </summary>
    public bool IsTensionMax { get; set; }

    /// <summary>
    /// アイングレベルによる編成効果を更新
    /// </summary>
    public void UpdateLevelEffect(long level)
    {
        var data = IngPersonalLevelMaster.GetByPK(level);

        // When no master row exists for the level, the earlier level bonuses are kept rather than
        // reset.
        if (data != null)
        {
            this.LevelEffectHP = data.Hp;
            this.LevelEffectAtk = data.Atk;
        }
    }

    /// <summary>
    /// アイングのオーナメントによる編成効果を更新
    /// </summary>
    public void UpdateOrnamentEffect(int characterId)
    {
        var equipmentOrnaments = Player.Instance.UserOrnamentList
            .Where(o => o.characterId == characterId)
            .ToList();

        // With no matching ornaments both sums are 0, so the ornament part of the bonus clears.
        this.OrnamentEffectAtk = equipmentOrnaments.Sum(o => o.Master.GetEffectAtk(characterId));
        this.OrnamentEffectHP = equipmentOrnaments.Sum(o => o.Master.GetEffectHp(characterId));
    }

    /// <summary>
    /// ボーナス表記文字列を取得
    /// </summary>
    public string GetDisplayString(int value, int percentageSize)
    {
        string valueStr = string.Format("{0}<size={1}>%</size>", value, percentageSize);

        // Positive values get a leading plus, negatives keep their minus sign and are colored, and
        // zero is shown plain; for example, 5 gives +5%.
        if (value > 0)
            return "+" + valueStr;
        else if (value < 0)
            return StringExtension.SetColor(valueStr, "#6d90ff");
        else
            return valueStr;
    }
}
