/// <summary>
/// フレンドPvP編成選択画面の引数
/// </summary>
public class PvpUnitSelectLoadParameter : ISceneLoadParameter {
	
	/// <summary>
	/// TimeLimit is stored as given, with no range check.
	/// </summary>
	public PvpUnitSelectLoadParameter (long timeLimit){
        TimeLimit = timeLimit;
    }
	
	/// <summary>
    /// TimeLimit
    /// </summary>
    public long TimeLimit { get; private set; }
}
