/*
 * Holds the current play state: the background name, user status, preparation data and fight data.
 * It is written as JSON to SaveKey.perforMatchStatus when created from server data and on every
 * fight update.
 */
using Donuts;
using Donuts.Common;
using Donuts.Datas;
using NetworkModel;

public class PerforMatchPlayStatus
{
	[JsonField]
	public string BgFileName { get; private set; }

	[JsonField]
	public TeamBattleUserStatus UserStatus { get; private set; }

	[JsonField]
	public ResTeamBattlePreparation BattlePreparation { get; private set; }

	[JsonField]
	public ResTeamBattleFight FightData { get; private set; }

	public static PerforMatchPlayStatus Instance { get; private set; }

	/// <summary>
	/// Every constructor sets the static Instance, so the newest object created is the one other
	/// code reads.
	/// </summary>
	public PerforMatchPlayStatus()
	{
		Instance = this;
	}

	public PerforMatchPlayStatus(ResTeamBattleMain commonData, ResTeamBattlePreparation battlePreparation) : this()
	{
		BgFileName = commonData.backGroundName;
		UserStatus = commonData.teamBattleUserStatus;
		BattlePreparation = battlePreparation;
		save();
	}

	public void UpdateFightData(ResTeamBattleFight fightData)
	{
		FightData = fightData;
		save();
	}

	public void Resume()
	{
		// A missing or unfinished fight resumes at the unit scene, and a finished fight goes to
		// the result scene.
		SceneManager.Instance.LoadScene((FightData?.isFinish ?? false) ? Scene.PerforMatchBattleResult : Scene.PerforMatchUnit);
	}

	private void save()
	{
		SaveManager.SetString(SaveKey.perforMatchStatus, Json.Stringify(this));
		SaveManager.Save();
	}
}
