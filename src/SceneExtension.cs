/*
 * Decides whether a scene allows going back. Result, battle, lesson game, login bonus and similar
 * scenes return false, and every other scene returns true.
 */
using Donuts;

public static class SceneExtension {
	/// <summary>
	/// リザルト、バトル、JACKは戻れない
	/// </summary>
	public static bool CanBack(this Scene scene) {
		switch(scene) {
			// Scene.None also counts as a scene that cannot go back.
			case Scene.None:
			case Scene.BattleResult:
			case Scene.PrivateLessonGame01:
			case Scene.PrivateLessonGame02:
			case Scene.PrivateLessonGame03:
			case Scene.PrivateLessonGame04:
			case Scene.PrivateLessonGame05:
			case Scene.PrivateLessonResult:
			case Scene.LoginBonus:
			case Scene.Battle:
			case Scene.LiveStage:
			case Scene.JackBattleResult:
			case Scene.JackCharacterSelect:
			case Scene.ScoutCaravan:
			case Scene.SeventhAudition:
			case Scene.GachaResult:				
				return false;
			default:							return true;
		}
	}
}
