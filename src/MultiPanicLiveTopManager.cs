using Donuts.Common;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Runs the multi-panic live top screen. It clones one button per place rule from a template and
/// wires the unit edit button. It then starts the gauge and requests the top data. On success it
/// links the reward page, shows the previous place and score, and calls startTask.
/// </summary>
public class MultiPanicLiveTopManager : SceneBase {
	[SerializeField] Button reward;
	[SerializeField] MultiPanicLiveTopButton buttonBase;
	[SerializeField] Button unitEditButton;
	[SerializeField] GaugeManager gauge;
	[SerializeField] RawImage prevPlace;
	[SerializeField] ImageString prevScore;
	protected override bool isOldDesign { get { return false; } }
	protected override bool hasTriangles { get { return false; } }
	protected override string backgroundByFileName { get { return "exlive_panic_top.jpg"; } }
	protected override Title firstViewId { get { return Title.IngMultiPanicLive; } }

	void Start() {
		ExlivePanicRuleMaster.Load().ForEach(place => {
			var b = Instantiate(buttonBase);
			// Clones are placed under the template's parent next to it.
			b.transform.SetParent(buttonBase.transform.parent);
			b.Initialize(initTask, place);
		});

		unitEditButton.onClick.AddListener(() => {
			UnitEditLoadParameter param = new UnitEditLoadParameter(true, UnitEditManager.EditType.Live, 0);
			SingletonMonoBehaviour<SceneManager>.Instance.LoadScene(Scene.UnitEdit, param);
		});
		unitEditButton.AddTapSE();

		gauge.StartUpdate();

		var req = makeSceneRequest<NetworkModel.ResMultiPanicLiveTop>();
		req.OnSuccess += res => {
			reward.AddTapSE();
			reward.onClick.AddListener(() => SingletonMonoBehaviour<WebViewManager>.Instance.Open(res.rewardUrl, string.Empty));

			// A previous place id of 0 hides the place image and shows dashes for the score.
			if (res.previousPlaceId == 0) {
				prevPlace.gameObject.SetActive(false);
				prevScore.SetText("---");
			} else {
				var topNamePath = ExlivePanicRuleMaster.GetByPK(res.previousPlaceId).TopNamePath;
				// The texture load is queued on initTask.
				initTask.EnqueueLoadTexture(topNamePath, tex => prevPlace.texture = tex);
				prevScore.Initialize(ImageString.Type.LiveStageScoreBlue);
				prevScore.SetText(res.previousScore);
			}

			// startTask runs only from the success handler, so it waits for the response.
			startTask();
		};
		StartCoroutine(req.Connect());
	}
}
