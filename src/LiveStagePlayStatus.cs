/*
 * Holds the state of one live play and saves it as JSON under liveStageStatus. Each constructor
 * sets the static Instance to the new object, so the last one built is the current one. The
 * sessionId constructor fills the chart, panic tune and point name from the session. The
 * start-response constructor also reads the guest and unit. For multi-panic charts it takes the
 * panic tunes from the place rule instead of the session.
 */
using System.Linq;
using Donuts.Common;
using Donuts.Datas;
using NetworkModel;

public class LiveStagePlayStatus {
	public static LiveStagePlayStatus Instance { get; private set; }

	/// <summary>
	/// Every constructor chains here, so any new instance replaces Instance.
	/// </summary>
	public LiveStagePlayStatus() { Instance = this; }
	public LiveStagePlayStatus(long sessionId) : this() {
		SessionId = sessionId;
		Chart = SingletonBase<Player>.Instance.GetSession<Chart>(SessionKey.LiveStageChart);
		PanicTunes = new [] { SingletonBase<Player>.Instance.GetSession<PanicTune>(SessionKey.LiveStagePanicTune) };
		// A default point name is used when the session has none.
		PointName = SingletonBase<Player>.Instance.GetSession<string>(SessionKey.LiveStagePointName, "ポイント", false);
	}
	public LiveStagePlayStatus(NetworkModel.ResLiveStageStart res, bool isNextNumber=false) : this() {
		Res = res;
		IsNextNumber = isNextNumber;
		Chart = SingletonBase<Player>.Instance.GetSession<Chart>(SessionKey.LiveStageChart);
		Guest = SingletonBase<Player>.Instance.GetSession<Guest>(SessionKey.LiveStageGuest);
		UserUnitId = SingletonBase<Player>.Instance.GetSession<UserUnit>(SessionKey.LiveStageUnit).userUnitId;
		if (Chart.Category == ChartCategory.MultiPanic) {
			// The place id falls back to 1 when the session has none.
			PlaceId = SingletonBase<Player>.Instance.GetSession<int>(SessionKey.LiveStagePlaceId, 1, false);
			// Multi-panic uses the place's list of tunes, while other categories wrap the one
			// session tune in a single-item array.
			PanicTunes = ExlivePanicRuleMaster.GetByPK(PlaceId).PanicTunes;
		} else {
			PanicTunes = new[] { SingletonBase<Player>.Instance.GetSession<PanicTune>(SessionKey.LiveStagePanicTune) };
		}
		// A new play starts at a damage rate of 1.0.
		DamageRate = 1.0f;
		PointName = SingletonBase<Player>.Instance.GetSession<string>(SessionKey.LiveStagePointName, "ポイント", false);
	}

	[JsonField]
	public int FormatVersion { get; private set; }
	[JsonField]
	public long SessionId { get; private set; }
	[JsonField]
	public Chart Chart { get; private set; }
	[JsonField]
	public PanicTune[] PanicTunes { get; set; }
	[JsonField]
	public string PointName { get; private set; }
	[JsonField]
	public ResLiveStageStart Res { get; private set; }
	[JsonField]
	public Guest Guest { get; private set; }
	[JsonField]
	public long UserUnitId { get; private set; }
	[JsonField]
	public bool IsNextNumber { get; private set; }
	[JsonField]
	public float DamageRate { get; set; }
	[JsonField]
	public int PlaceId { get; private set; }
	[JsonField]
	public int Salt { get; set; }
	[JsonField]
	public float SongTime { get; set; }
	[JsonField]
	public int Score { get; set; }
	[JsonField]
	public int NowCombo { get; set; }
	[JsonField]
	public int MaxCombo { get; set; }
	[JsonField]
	public int[] Evaluations { get; set; }
	[JsonField]
	public int HP { get; set; }
	[JsonField]
	public bool IsExtra { get; set; }
	[JsonField]
	public int SistersPoint { get; set; }

	/// <summary>
	/// Looked up on each read by UserUnitId; it gives the default value when no unit matches.
	/// </summary>
	public UserUnit UserUnit { get { return SingletonBase<Player>.Instance.UserUnitList.FirstOrDefault(u => u.userUnitId == UserUnitId); } }
	public const int CurrentFormatVersion = 2;
	public void Save() {
		// Each save stamps the file with the current format version, 2.
		FormatVersion = CurrentFormatVersion;
		SaveManager.SetString(SaveKey.liveStageStatus, Json.Stringify(this));
		SaveManager.Save();
	}
	
	/// <summary>
	/// A linear search that returns the first tune of the given type, or null when none matches.
	/// </summary>
	public PanicTune GetPanicTune(PanicTuneType type) {
		for(int i = 0; i < PanicTunes.Length; i++){
			if (PanicTunes[i].Type == type) {
				return PanicTunes[i];
			}
		}
		return null;
	}
}
