using UnityEngine;

/// <summary>
/// The player's status gauges shown together (the "UserStatusGauges" object); starting and stopping
/// updates goes to each gauge.
/// </summary>
public class StatusGauges : MonoBehaviour
{
	[SerializeField] private GaugeManager[] gauges;

	public void StartUpdate()
	{
		foreach (var gauge in gauges)
		{
			gauge.StartUpdate();
		}
	}

	public void StopUpdate()
	{
		foreach (var gauge in gauges)
		{
			gauge.StopUpdate();
		}
	}
}
