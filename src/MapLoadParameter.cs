/// <summary>
/// Scene load parameter carrying the map type, set once at construction.
/// </summary>
public class MapLoadParameter : ISceneLoadParameter
{
	public MapType MapType
	{
		get;
		private set;
	}

	public MapLoadParameter(MapType type)
	{
		MapType = type;
	}
}
