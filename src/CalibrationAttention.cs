/*
 * Creates the calibration notice prefab under a parent and runs a coroutine that shows an intro
 * message and then a tap prompt, timed against the sound clock. Show starts the coroutine,
 * reparents the instance and runs the callback in one step, so the callback runs before any text
 * appears. The coroutine keeps the intro hidden until the sound time leaves zero.
 */
using System;
using System.Collections;
using Donuts.Common;
using UnityEngine;
using UnityEngine.UI;
using UTween = uTools.uTweenAlpha;

public class CalibrationAttention : MonoBehaviour {
	[SerializeField] Text introText;
	[SerializeField] Text tapText;
	[SerializeField] UTween introAlphaTween;
	[SerializeField] UTween tapAlphaTween;

	public static void Show(Transform parent, float introTime, Action callback) {
		SingletonMonoBehaviour<ResourceManager>.Instance.InstantiatePrefab<CalibrationAttention>("CalibrationAttention", script => {
			script.StartCoroutine(script.showCalibrationAttention(introTime));
			script.transform.SetParent(parent);
			callback();
		});
	}

	IEnumerator showCalibrationAttention(float introTime) {
		introText.text = MessageManager.GetMessage(MessageID.CalibrationIntroAttention);
		tapText.text = MessageManager.GetMessage(MessageID.CalibrationTap);
		while (SoundManager.Instance.Time == 0.0f) yield return null;
		introText.transform.parent.gameObject.SetActive(true);
		introAlphaTween.FadeIn();
		while (SoundManager.Instance.Time <= introTime - introAlphaTween.duration) yield return null;
		// The wait above ends once the sound time passes introTime minus the tween duration, so
		// introTime 5 with duration 0.5 starts the fade-out at 4.5.
		introAlphaTween.FadeOut();
		tapText.transform.parent.gameObject.SetActive(true);
		tapAlphaTween.FadeIn();
	}
}
