/// <summary>
/// Holds one log entry's name, text and optional voice file name, plus selected and pickuped flags.
/// </summary>
public class AdvLogListData : IListData {

	public string Name;            
	public string Text;
	public string VoiceFileName;

	public AdvLogListData(string name, string text, string voiceFileName = null) {
		this.Name = name;
		this.Text = text;
		this.VoiceFileName = voiceFileName;
	}

	public bool IsSelected {
		get;
		set;
	}

	public bool IsPickuped {
		get;
		set;
	}
}
