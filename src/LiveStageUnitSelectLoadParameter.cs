/// <summary>
/// Unit select scene parameter; it keeps the option popup's parameter between loads.
/// </summary>
public class LiveStageUnitSelectLoadParameter : ISceneLoadParameter
{
	public OptionLoadParameter OptionLoadParameter
	{
		get;
		set;
	}
}
