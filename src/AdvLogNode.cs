/*
 * Shows one log entry: CreateInstance loads the node prefab asynchronously and hands it to the
 * callback, ChangeData fills the name and text and shows the voice mark only when a voice file
 * name is set, and PlayVoice plays that file.
 */
using Donuts.Common;
using System;
using UnityEngine;
using UnityEngine.UI;

public class AdvLogNode : MonoBehaviour {

    [SerializeField]
    private Text name;

    [SerializeField]
    private Text text;

    [SerializeField]
    private GameObject voiceMark;

    [SerializeField]
    private Image line;

    private static Sprite voiceMarkSprite;
    private static Sprite voiceMarkOnSprite;
    private AdvLogListData data;

	public static void CreateInstance(Action<AdvLogNode> callback) {
		ResourceManager.Instance.InstantiatePrefab<AdvLogNode>("List/AdvLogNode", node => {
			callback(node);
		});
	}

    /// <summary>
    /// データ格納のみ
    /// </summary>
    /// <param name="data">Data.</param>
    public void ChangeData(AdvLogListData data) {

        this.data = data;

        name.text = data.Name;
        text.text = data.Text;
        voiceMark.SetActive(!string.IsNullOrEmpty(data.VoiceFileName));
    }

    /// <summary>
    /// Needs ChangeData to have run first, since data is null until then; entries without a voice
    /// do nothing.
    /// </summary>
    public void PlayVoice() {
        if (!string.IsNullOrEmpty(data.VoiceFileName)) {
            SoundManager.Instance.PlayVoice(data.VoiceFileName, null);
        }
    }
}
