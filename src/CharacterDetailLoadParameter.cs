/// <summary>
/// Carries the character id into a scene load; it is set once, at construction.
/// </summary>
public class CharacterDetailLoadParameter : ISceneLoadParameter
{
	public long CharacterId { get; private set; }

	public CharacterDetailLoadParameter(long characterId) { CharacterId = characterId; }
}
