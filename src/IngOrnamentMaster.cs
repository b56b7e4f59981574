/*
 * Describes one decoration item row and works out its stat effect for a given character. Base Hp
 * and Atk always apply. BonusHp and BonusAtk are added only when the character id is in the bonus
 * list parsed from BonusCharacterIds. GetEffectText returns the row's own text when it has one,
 * and otherwise builds one line for each nonzero stat from message templates.
 */
using UnityEngine;
using System;
using System.Linq;

/// <summary> INGOrnament.csv 飾り付けアイテム情報 </summary>
public class IngOrnamentMaster : MasterBase<IngOrnamentMaster>
{
    /// <summary>
    /// Cache for BonusCharacterIdList; it stays null until first read and is then parsed once from
    /// BonusCharacterIds.
    /// </summary>
    private int[] bonusCharacterIdList;

    public int Id { get; private set; }
    public string Name { get; private set; }
    public string Description { get; private set; }
    public string EffectText { get; private set; }
    public int OrnamentCount { get; private set; }
    public int OrnamentTime { get; private set; }
    public int SellType { get; private set; }
    public int SellNum { get; private set; }
    public int Rarity { get; private set; }
    public int BackgroundId { get; private set; }
    public int Hp { get; private set; }
    public int Atk { get; private set; }
    public string BonusCharacterIds { get; private set; }
    public int BonusHp { get; private set; }
    public int BonusAtk { get; private set; }

    /// <summary> フィルタ検索した唯一のデータ </summary>
    public static IngOrnamentMaster GetByPK(long value)
    {
        return Load().FirstOrDefault(d => d.Id == value);
    }

    /// <summary> ボーナス対象のキャラクターID配列 </summary>
    public int[] BonusCharacterIdList
    {
        get
        {
            if (bonusCharacterIdList == null)
            {
                bonusCharacterIdList = getIntArrayFromString(BonusCharacterIds);
            }
            return bonusCharacterIdList;
        }
    }

    /// <summary> 飾りアイテム画像のファイル名 </summary>
    public string GetImageFileName()
    {
        // D4 pads the id with zeros to four digits, so Id 12 gives ornament_0012.png.
        return "ornament_" + Id.ToString("D4") + ".png";
    }

    public int GetEffectHp(int characterId)
    {
        // Example: Hp 100, BonusHp 50 and a bonus list of 3 and 8 give 150 for character 3 and 100
        // for character 5.
        return Hp + (BonusCharacterIdList.Contains(characterId) ? BonusHp : 0);
    }

    public int GetEffectAtk(int characterId)
    {
        return Atk + (BonusCharacterIdList.Contains(characterId) ? BonusAtk : 0);
    }

    /// <summary>
    /// 飾りアイテムの効果テキスト
    /// </summary>
    public string GetEffectText()
    {
        // A non-empty EffectText takes precedence, and the generated text below is skipped.
        if (!string.IsNullOrEmpty(EffectText)) { return EffectText.ToNonBreakingSpace(); }

        // Each bonus id is looked up in CharacterMaster, and the names are joined with the
        // Japanese comma.
        var characterNames = BonusCharacterIdList
            .Select(id => CharacterMaster.GetByPK(id).CharacterName)
            .Join("、");
        var up = MessageManager.GetMessage(MessageID.OrnamentEffectUp);
        var down = MessageManager.GetMessage(MessageID.OrnamentEffectDown);
        // Entries with Param 0 are dropped. The rest are formatted with the absolute value and
        // with the up or down word chosen by sign, so Atk -20 gives a line with 20 and the down
        // word. The bonus condition entry uses the length of the joined names only to test for a
        // non-empty list. The resulting lines are joined with newlines.
        return new[]
        {
            new { Param = Hp                    , MessageID = MessageID.OrnamentEffectHp                               },
            new { Param = Atk                   , MessageID = MessageID.OrnamentEffectAtk                              },
            new { Param = characterNames.Length , MessageID = MessageID.OrnamentEffectBonusCondition                   },
            new { Param = BonusHp               , MessageID = MessageID.OrnamentEffectBonusHp                          },
            new { Param = BonusAtk              , MessageID = MessageID.OrnamentEffectBonusAtk                         },
        }.Where(x => x.Param != 0)
            .Select(x => MessageManager.GetMessage(x.MessageID, Mathf.Abs(x.Param), x.Param <= 0 ? down : up, characterNames))
            .Join("\n");
    }
}
