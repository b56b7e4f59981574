/*
 * Stores the requirements and stats for each level, where NecessaryExp is that level's own step.
 * GetRateForNextLevel sums the steps up to the current level through GetTotalNecessaryExp and
 * divides what remains by the next level's step.
 */
using UnityEngine;
using System.Linq;

/// <summary> INGPersonalLevel.csv レベルアップに必要なポイント、レベルなどの保持 </summary>
public class IngPersonalLevelMaster : MasterBase<IngPersonalLevelMaster>
{
    public int Level { get; private set; }
    public int NecessaryExp { get; private set; }
    public int Atk { get; private set; }
    public int Hp { get; private set; }
    public int Cost { get; private set; }
    public int Slot { get; private set; }
    public int EpisodeId { get; private set; }

    public static IngPersonalLevelMaster GetByPK(long value)
    {
        return Load().FirstOrDefault(d => d.Level == value);
    }

    /// <summary> 引数のnowLevelまでで獲得した総必要経験値 </summary>
    public static int GetTotalNecessaryExp(long ingLevel)
    {
        // Example: levels 1, 2 and 3 with NecessaryExp 0, 100 and 150 give 250 for ingLevel 3.
        return Load().Where(m => m.Level <= ingLevel).Sum(i=>i.NecessaryExp);
    }

    /// <summary> 必要ポイントとnowPointから次のレベルになるまで何%かを求める </summary>
    public static float GetRateForNextLevel(int nowLevel, int nowPoint)
    {
        //全て0からの必要経験値で保持されているので
        //まずは今のレベルまで上げきるのに必要な総経験値を
        int totalNecessaryExp = GetTotalNecessaryExp(nowLevel);
        //今保持している経験値を引いて、次のレベルになるまでの必要経験値を求める
        int remainPoint = nowPoint - totalNecessaryExp;
        //次のレベルの情報が取れたら必要経験値が取れるはずだから
        //そこから次のレベルまでの必要経験値を取得して、割合を求める
        IngPersonalLevelMaster master = GetByPK(nowLevel + 1);
        //キンクリ状態の時は1を返して制限かける
        if (master == null) { return 1f; }
        // Continuing that example, nowLevel 3 and nowPoint 300, with level 4 needing 200, leave
        // 50, so the rate is 0.25.
        float rate = remainPoint / (float)master.NecessaryExp;
        return rate;
    }
}
