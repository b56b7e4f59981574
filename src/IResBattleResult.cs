using NetworkModel;

/// <summary>
/// バトルインターフェース(dailyでも使いたい為作成)
/// </summary>
public interface IResBattleResult
{
    Battle battle { get; }
}
