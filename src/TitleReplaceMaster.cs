/*
 * A title screen replacement record naming an image, logo, BGM and voice, with a start and end
 * time; it defines no lookup method.
 */
using UnityEngine;

/// <summary>
/// TitleReplaceMaster
/// </summary>
public class TitleReplaceMaster : MasterBase<TitleReplaceMaster>
{
	public string Image { get; private set; }
	public string Logo { get; private set; }
	public string Bgm { get; private set; }
	public string Voice { get; private set; }
	public int StartTime { get; private set; }
	public int EndTime { get; private set; }
}
