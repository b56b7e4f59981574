/*
 * Base for the live stage scenes. It starts and stops the gauges and fills the song title header.
 * For multi-panic charts it applies the place layout. It also sets up the selectable panic tune
 * controls and loads the next scene while given nodes fade out. showTitle sets the background file
 * name that backgroundByFileName returns, either from the chart or from the place rule.
 */
using System.Collections;
using System.Linq;
using Donuts.Common;
using UnityEngine;
using UnityEngine.UI;

public class LiveStageSceneBase : SceneBase {
	private const float PlaceBgPatternAlpha = 0.18f;
	private const float FadeTime = 0.5f;

	[SerializeField] GaugeManager charismaGauge;
	[SerializeField] protected SynchroGauge synchroGauge;
	[SerializeField] protected NextNumberLiveCpGauge eventCpGauge;
	[SerializeField] protected SelectablePanicTuneButton selectablePanicTuneButton;
	[SerializeField] protected SelectablePanicTuneMenu selectablePanicTuneMenu;
	[SerializeField] Text songTitle;
	[SerializeField] Transform songTitleIcons;
	[SerializeField] Image songType;
	[SerializeField] Image songDifficulty;
	[SerializeField] Sprite[] songTypeSprites;
	[SerializeField] Sprite[] songDifficultySprites;
	[SerializeField] CanvasRenderer bgPattern;
	[SerializeField] Text[] colorChangeTexts;
	[SerializeField] Image listBg;
	/// <summary>
	/// Null until showTitle or setMultiPanicLayout sets it.
	/// </summary>
	private string songBGFileName;
	/// <summary>
	/// An alpha of 153 out of 255 is about 0.6.
	/// </summary>
	readonly Color PlaceListBgColor = new Color32(5, 237, 255, 153);
	protected override bool isOldDesign { get { return false; } }
	protected override string backgroundByFileName { get { return songBGFileName; } }

	protected void showGauge() {
		charismaGauge.StartUpdate();
	}

	/// <summary>
	/// Both gauges are handed initTask, so this belongs before the queue starts.
	/// </summary>
	protected void initEventGauge(NetworkModel.UserEventStatusForNextNumberLive status, NetworkModel.EventInfo info) {
		synchroGauge.SetData(initTask, status);
		eventCpGauge.Initialize(initTask, status, info);
	}

	protected void hideGauge() {
		charismaGauge.StopUpdate();
		charismaGauge.gameObject.SetActive(false);
		// Hiding also removes the panic tune button.
		selectablePanicTuneButton.gameObject.SetActive(false);
	}

	protected void showTitle(NetworkModel.Chart chart) {
		if (chart.Category == ChartCategory.MultiPanic) {
			setMultiPanicLayout();
		} else {
			songBGFileName = chart.GetBGName();
		}

		songTitle.text = chart.MusicMaster.MusicName;
		// The icons sit just after the title by moving them to the text's preferred width.
		songTitleIcons.SetLocalPositionX(songTitle.preferredWidth);
		// The sprite arrays are indexed directly by type and difficulty, so those values must be
		// valid indexes.
		songType.sprite = songTypeSprites[chart.MusicMaster.Type];
		songDifficulty.sprite = songDifficultySprites[chart.Master.Difficulty];
	}

	/// <summary>
	/// ぱにっライブ用レイアウト
	/// </summary>
	/// <returns> ExlivePanicRuleMaster </returns>
	protected ExlivePanicRuleMaster setMultiPanicLayout() {
		// The place id falls back to 1 when the session has none.
		int placeId = SingletonBase<Player>.Instance.GetSession<int>(SessionKey.LiveStagePlaceId, 1, false);
		ExlivePanicRuleMaster exLivePanicMaster = ExlivePanicRuleMaster.GetByPK(placeId);
		songBGFileName = exLivePanicMaster.BgPath;
		bgPattern.SetAlpha(PlaceBgPatternAlpha);
		// The texts turn white over the place background.
		colorChangeTexts.ForEach(t => t.color = Color.white);
		if (listBg != null) {
			listBg.color = PlaceListBgColor;
		}
		return exLivePanicMaster;
	}

	protected void initializeSelectablePanicTune(NetworkModel.PanicTuneInfo panicTuneInfo) {
        selectablePanicTuneButton.gameObject.SetActive(false);
        // Missing info counts as not playable.
        bool isPlayable = panicTuneInfo != null && panicTuneInfo.isPlayable;
        // The button stays hidden when the tune can't be played or a tutorial is running.
        if (!isPlayable || SingletonBase<TutorialManager>.Instance.InTutorial) {
            return;
        }
        selectablePanicTuneButton.gameObject.SetActive(true);
        NetworkModel.PanicTune current = SingletonBase<Player>.Instance.GetSession<NetworkModel.PanicTune>(SessionKey.LiveStagePanicTune);
        // The session tune counts only when an entry in the list has the same effectId.
        bool isCurrentSettable = current != null && panicTuneInfo.selectablePanicTuneList.Any(p => p.effectId == current.effectId);
        // When the session holds no tune or one not in the selectable list, the first entry is
        // stored. The list must not be empty.
        if (!isCurrentSettable) {
            SingletonBase<Player>.Instance.SetSession(SessionKey.LiveStagePanicTune, panicTuneInfo.selectablePanicTuneList[0]);
        }
        // After a pick in the menu the button label is refreshed.
        selectablePanicTuneMenu.Initialize(initTask, panicTuneInfo.selectablePanicTuneList, () => {
            selectablePanicTuneButton.UpdateLabel();
            SoundManager.Instance.PlaySE(SE.ButtonTap);
        });
        selectablePanicTuneButton.Initialize(initTask, panicTuneInfo, () => {
            selectablePanicTuneMenu.Show();
            SoundManager.Instance.PlaySE(SE.ButtonTap);
        });
    }

	protected void loadSceneWithFadeOut<T>(Scene scene, System.Collections.Generic.IEnumerable<T> nodes) where T : MonoBehaviour {
		// Input stays blocked until the fade ends or the load is aborted.
		InputBlocker.Instance.Block();
		var canvasGroups = nodes.Select(n => n.GetComponent<CanvasGroup>()).ToList();

		StartCoroutine(loadSceneWithFadeOut(scene, canvasGroups));
		// On an aborted load, input is released and the nodes go back to full alpha.
		SingletonMonoBehaviour<SceneManager>.Instance.OnAbortLoad += () => {
			InputBlocker.Instance.Release();
			canvasGroups.ForEach(g => g.alpha = 1.0f);
		};
	}
	IEnumerator loadSceneWithFadeOut(Scene scene, System.Collections.Generic.List<CanvasGroup> canvasGroups) {
		float t = 0f;
		while (t < FadeTime) {
			// Alpha drops linearly from 1 to 0 over 0.5 seconds, so at t 0.25 it is 0.5.
			float alpha = Mathf.Lerp(1f, 0f, t/FadeTime);
			canvasGroups.ForEach(g => g.alpha = alpha);
			yield return null;
			t += Time.deltaTime;
		}
		// Input is released just before the scene load is requested.
		InputBlocker.Instance.Release();
		SingletonMonoBehaviour<SceneManager>.Instance.LoadScene(scene);
	}
}
