/*
 * Carries the lesson, character, play id and difficulty into a minigame scene. The base manager
 * reads it from the scene loader, and only the constructor sets its properties.
 */
using UnityEngine;

public class PrivateLessonGameSceneParam : ISceneLoadParameter
{
	public IngPrivateLessonMaster LessonMaster { get; private set; }
	public long CharacterId { get; private set; }
	public long PlayId { get; private set; }
	public PrivateLessonDifficulty Difficulty { get; private set; }
	public PrivateLessonGameSceneParam(IngPrivateLessonMaster master, long characterId, long playId, PrivateLessonDifficulty difficulty)
	{
		LessonMaster = master;
		CharacterId = characterId;
		PlayId = playId;
		Difficulty = difficulty;
	}
}
