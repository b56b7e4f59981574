/// <summary>
/// レジェンドシナリオのタイプ指定
/// </summary>
public enum LegendScenarioType
{
    /// <summary>
    /// シナリオ開始前に再生する。
    /// </summary>
    Opening = 1,
    /// <summary>
    /// バトル前に再生するシナリオ
    /// </summary>
    PreBattle = 2,
    /// <summary>
    /// バトル結果後に再生するシナリオ
    /// </summary>
    AfterBattle = 3,
}
