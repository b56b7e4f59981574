/*
 * Carries a battle result response, the battle type and a background file name between scenes; a
 * null name falls back to the Audition background's file name.
 */
using UnityEngine;

public class BattleLoadParameter : ISceneLoadParameter
{
	public IResBattleResult		response { get; private set; }
	public BattleManager.Type	type { get; private set; }
	public string				bgImageName { get; private set; }
	
	public BattleLoadParameter(IResBattleResult response, BattleManager.Type type, string bgImageName = null)
	{
		this.response		= response;
		this.type			= type;
		this.bgImageName	= bgImageName ?? BackgroundExt.GetFileName(Background.Audition);
	}
}
