/*
 * Fades a CanvasRenderer's alpha linearly over time on a coroutine hosted by the config's Target,
 * then calls the optional callback. The most recently started fade's config and coroutine are kept
 * in static fields shared by all renderers, and these are cleared when a fade finishes.
 */
using System;
using System.Collections;
using UnityEngine;

public static class CanvasRendererExtension {

    private static CanvasRendererFadeConfig renderConfig;
    private static Coroutine coroutine;

    public static void FadeAlpha(this CanvasRenderer self, CanvasRendererFadeConfig config) {
        renderConfig = config;
        coroutine = config.Target.StartCoroutine(self.fadeAlpha(config));
    }

    private static IEnumerator fadeAlpha(this CanvasRenderer self, CanvasRendererFadeConfig config) {
        for (var t = 0f; t < config.Duration; t += Time.deltaTime) {
            // Example: From 0, To 1, Duration 0.5; at t = 0.25 the alpha is 0.5.
            var alpha = config.From + (config.To - config.From) * (t / config.Duration);
            self.SetAlpha(alpha);
            yield return null;
        }
        // Sets the exact end value, because the loop exits before t reaches Duration; with a
        // Duration of 0 or less the loop is skipped and this is the only step.
        self.SetAlpha(config.To);
        if (config.Callback != null) config.Callback();
        renderConfig = null;
        coroutine = null;
    }
}

public class CanvasRendererFadeConfig {
    public float From { get; private set; }
    public float To { get; private set; }
    public float Duration { get; private set; }
    public MonoBehaviour Target { get; private set; }
    public Action Callback { get; private set; }

    public CanvasRendererFadeConfig(float from, float to, float duration, MonoBehaviour target, Action callback = null) {
        // Both ends are clamped to the 0..1 range, so a from of -1 becomes 0.
        From = Mathf.Clamp(from, 0, 1);
        To = Mathf.Clamp(to, 0, 1);
        Duration = duration;
        Target = target;
        Callback = callback;
    }
}
