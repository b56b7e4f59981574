/*
 * Card icon that, when the chart type matches the card's live type, loops a fade on its cover
 * image. Other cards get the cover hidden. SetData and ResetFade both stop any running loop before
 * starting a new one.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class LiveStageIcon : CardIcon {
	private const float FadeTime = 0.66667f;
	private const float FadeAlphaCover = 0.66667f;

	[SerializeField] Image cover;
	[SerializeField] GameObject maxIcon;
	ChartType chartType;
	CardMaster master;
	public float CoverAlpha { get { return cover.canvasRenderer.GetAlpha(); } }

	public void SetData(CardMaster master, ChartType chartType = ChartType.dummy) {
		// Stops a loop left over from earlier data so two loops never run at once.
		StopFade();
		base.SetData(master);
		this.chartType = chartType;
		this.master = master;
		if (master != null) {
			// The two types are compared by their names as strings.
			if (chartType.ToString() == master.CardTypeMaster.LiveCardType.ToString()) {
                // 属性一致カードのフェード表示開始
				StartCoroutine(fade());
			} else {
				cover.gameObject.SetActive(false);
			}
		}

		if (maxIcon != null) {
			maxIcon.SetActive(master != null && master.CharacterMaster.IngEffect.IsTensionMax);
		}

	}

	private IEnumerator fade() {
		cover.gameObject.SetActive(true);
		// Each loop starts from a fully clear cover.
		cover.canvasRenderer.SetAlpha(0);
		while (true) {
			cover.CrossFadeAlpha(FadeAlphaCover, FadeTime, false);
			yield return new WaitForSeconds(FadeTime);
			cover.CrossFadeAlpha(0, FadeTime, false);
			// Waiting three times FadeTime covers the 0.667 second fade-out plus about 1.333
			// seconds fully clear, so one cycle takes about 2.67 seconds.
			yield return new WaitForSeconds(FadeTime * 3);
		}
	}

	public void ResetFade() {
		StopAllCoroutines();
		cover.gameObject.SetActive(false);
		// Restarts the loop from zero alpha using the master and chart type kept from the last
		// SetData.
		if (master != null && chartType.ToString() == master.CardTypeMaster.LiveCardType.ToString()) {
			StartCoroutine(fade());
		}
	}

	public void StopFade() {
		// Stops every coroutine on this component; the cover keeps its current alpha and
		// visibility.
		StopAllCoroutines();
	}
}
