/*
 * Passes each OnGUI call on to the Reporter component on the same GameObject, looked up once in
 * Awake.
 */
using UnityEngine;

public class ReporterGUI : MonoBehaviour
{
	private Reporter reporter;

	//------------------------------------------------------------------------------

	void Awake()
	{
		this.reporter = this.gameObject.GetComponent<Reporter>();
	}

	//------------------------------------------------------------------------------

	void OnGUI()
	{
		this.reporter.OnGUIDraw();
	}
}
