/// <summary>
/// Scene parameter naming the user whose player info should open.
/// </summary>
public class PlayerInfoLoadParameter : ISceneLoadParameter
{
    public PlayerInfoLoadParameter(long userId)
    {
        UserId = userId;
    }

    public long UserId { get; private set; }
}
