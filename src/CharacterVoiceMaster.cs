/*
 * One voice line row for a character. GetByPK finds a row by CharacterVoiceId. PlayVoice passes
 * FileName and CharacterId to SoundManager with the general cue sheet.
 */
using System.Linq;
using UnityEngine;

/// <summary>
/// CharacterVoiceMaster
/// </summary>
public class CharacterVoiceMaster : MasterBase<CharacterVoiceMaster>
{
	public int CharacterVoiceId { get; private set; }
	public int CharacterId { get; private set; }
	public int Type { get; private set; }
	public string Message { get; private set; }
	public string FileName { get; private set; }
	public int Rate { get; private set; }
	public int DeleteFlg { get; private set; }

	/// <summary>
	/// Gets the by pk.
	/// </summary>
	/// <returns>The by pk.</returns>
	/// <param name="values">Values.</param>
	public static CharacterVoiceMaster GetByPK(params long[] values)
	{
		return MasterBase<CharacterVoiceMaster>.Load().FirstOrDefault(d => d.CharacterVoiceId == values[0]);
	}

	public void PlayVoice(System.Action callback = null)
	{
		// The wrapping lambda checks the callback for null, so callers may omit it.
		SoundManager.Instance.PlayVoiceWithLoadCue(FileName, CueSheet.general, CharacterId, () => {if (callback != null) callback();});
	}
}
