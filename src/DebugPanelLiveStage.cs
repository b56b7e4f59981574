using System;
using System.Collections.Generic;
using Donuts;
using Donuts.Network;
using Donuts.Common;
using Donuts.Datas;
using TMPro;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Donuts.Network.API.LiveStageRankingReward;
using NetworkModel;

#if DEBUG
public class DebugPanelLiveStage : MonoBehaviour
{
    private const string ConnectionTemplate = @"{
        ""musicId"": |musicId|,
        ""difficulty"": |difficulty|,
        ""unitTotalTension"": 200,
        ""groupList"": [
            { ""normalTimeValue"": 450, ""sistersTimeValue"": 450 },
            { ""normalTimeValue"": 450, ""sistersTimeValue"": 450 },
            { ""normalTimeValue"": 450, ""sistersTimeValue"": 450 }
        ],
        ""unitMemberList"": [{},{},{},{},{},{},{},{},{}]
    }";

    private readonly string[] SongNames = new string[]
    {
        "Star☆Glitter",
        "PRIZM♪RIZM",
        "AOZORA TRAIN",
        "オ・モ・イ　アプローチ",
        "たいくつりぼん",
        "ワタシ・愛・forU!!",
        "B.A.A.B.",
        "H-A-J-I-M-A-R-I-U-T-A-!!",
        "Cocoro Magical",
        "Sparkle☆Time!!",
        "KILL☆ER☆TUNE☆R",
        "Hello…my friend",
        "Clover×Clover",
        "Girls Talk!!",
        "お願い☆My Boy",
        "僕らは青空になる",
        "FUNBARE☆RUNNER",
        "SAKURA",
        "-Zero",
        "TREAT OR TREAT?",
        "YELLOW",
        "Snow in \"I love you\"",
        "Behind Moon",
        "SEVENTH HAVEN",
        "ラバ×ラバ",
        "You Can't Win",
        "さよならレイニーレイディ",
        "セカイのヒミツ",
        "FALLING DOWN",
        "ハネ☆る!!",
        "Lucky☆Lucky",
        "TRIGGER",
        "Winning Day",
        "トワイライト",
        "M35(予定)",
        "M36(予定)",
        "M37(予定)",
        "M38(予定)",
        "M39(予定)",
        "M40(予定)",
        "M41(予定)",
        "M42(予定)",
        "M43(予定)"
    };

	[SerializeField]
	private DebugPanel parent;

	[SerializeField]
	private Dropdown songSelector;

	[SerializeField]
	private Dropdown difficultySelector;

	[SerializeField]
	private Dropdown[] panicTuneSelectors;

	[SerializeField]
	private InputField[] panicTuneParams;

	[SerializeField]
	private Toggle autoPlay;

	void Start()
	{
		songSelector.options.AddRange(SongNames.Select(name => new Dropdown.OptionData(name)));
		var panicTunes = GameUtility.GetEnumValues<PanicTuneType>()
			.Where(p => p >= PanicTuneType.SpeedUp)
			.Select(name => new Dropdown.OptionData(name.ToString())).ToList();
		panicTuneSelectors.ForEach(s => s.options.AddRange(panicTunes));
		autoPlay.onValueChanged.AddListener(v => DebugPanel.AutoPlay = v);
		autoPlay.isOn = DebugPanel.AutoPlay;
	}

	public void StartTestPlay()
	{
		parent.ToggleActive();
		var playStatus = new LiveStagePlayStatus();

		playStatus.PanicTunes = new PanicTune[panicTuneSelectors.Length];
		for (int i = 0; i < panicTuneSelectors.Length; i++)
		{
			float value = 1;
			float.TryParse(panicTuneParams[i].text, out value);
			if (panicTuneSelectors[i].value != 0)
			{
				playStatus.PanicTunes[i] = new PanicTune(panicTuneSelectors[i].value + 19, value);
			}
			else
			{
				playStatus.PanicTunes[i] = new PanicTune();
			}
		}

		var data = ConnectionTemplate
			.Replace("|musicId|", (songSelector.value + 1).ToString())
			.Replace("|difficulty|", (difficultySelector.value + 1).ToString());
		var param = new LiveStageLoadParameter(Json.Parse<ResLiveStageStart>(data), LiveType.NextNumberLive);

        SceneManager.Instance.LoadScene(Scene.LiveStage, param);
	}

	public void Skip()
	{
	}
}
#endif
