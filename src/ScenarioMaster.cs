/*
 * One scenario row. VoiceId is derived from VoiceType and the layer numbers. The character id
 * lists are parsed lazily from their stored strings. MarkRead sends a request carrying ScenarioId
 * and calls onFinish when that request succeeds.
 */
using System.Linq;
using UnityEngine;

/// <summary>
/// ScenarioMaster
/// </summary>
public class ScenarioMaster : MasterBase<ScenarioMaster>
{
	public int ScenarioId { get; private set; }
	public int Layer1 { get; private set; }
	public int Layer2 { get; private set; }
	public int Layer3 { get; private set; }
	public int Layer4 { get; private set; }
	public string Title { get; private set; }
	public string Subtitle { get; private set; }
	public int Priority { get; private set; }
	public string ImgPath { get; private set; }
	public string TxtPath { get; private set; }
	public int VoiceType { get; private set; }
	public string MainCharacterIdsString { get; private set; }
	public string SubCharacterIdsString { get; private set; }
	public int DeleteFlg { get; private set; }

	/// <summary>
	/// Gets the by pk.
	/// </summary>
	/// <returns>The by pk.</returns>
	/// <param name="values">Values.</param>
	public static ScenarioMaster GetByPK(params long[] values)
	{
		return MasterBase<ScenarioMaster>.Load().FirstOrDefault(d => d.ScenarioId == values[0]);
	}

	private int[] mainCharacterIds;
	private int[] subCharacterIds;

	public int VoiceId
	{
		get
		{
			switch ((VoiceDownloadMaster.VoiceType)VoiceType)
			{
				case VoiceDownloadMaster.VoiceType.Memory:
					// For Memory voices the id is Layer3 + Layer4 - 1, so Layer3 10 and Layer4 2
					// give 11.
					return Layer3 + Layer4 - 1;
				case VoiceDownloadMaster.VoiceType.Intimate:
					return Layer4;
				default:
					// Any VoiceType other than Memory or Intimate yields 0.
					return 0;
			}
		}
	}

	public int[] MainCharacterIds
	{
		get
		{
			if (mainCharacterIds == null)
			{
				// The string is parsed once and the same array is returned afterwards, so changing
				// its elements changes what later callers see.
				mainCharacterIds = getIntArrayFromString(MainCharacterIdsString);
			}
			return mainCharacterIds;
		}
	}

	public int[] SubCharacterIds
	{
		get
		{
			if (subCharacterIds == null)
			{
				subCharacterIds = getIntArrayFromString(SubCharacterIdsString);
			}
			return subCharacterIds;
		}
	}

	public void MarkRead(System.Action onFinish)
	{
		var req = Donuts.Common.SingletonBase<Donuts.Network.ApiClient>.Instance.MakeRequest<NetworkModel.ResScenarioResult>(
			new Donuts.Network.StringParam<long>("scenarioId", ScenarioId)
		);
		// onFinish runs only on success; nothing in this method calls it if the request fails.
		req.OnSuccess += _ => onFinish();

		// The request coroutine runs on the ResourceManager instance, because this record has no
		// MonoBehaviour to start it.
		ResourceManager.Instance.StartCoroutine(req.Connect());
	}
}
