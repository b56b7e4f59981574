/// <summary>
/// Carries the id of the mission to put first when the mission scene loads.
/// </summary>
public class MissionLoadParameter : ISceneLoadParameter
{
	public int MissionId
	{
		get;
		private set;
	}

	public MissionLoadParameter(int id)
	{
		MissionId = id;
	}
}
