/*
 * Static helpers shared across the game: replaying SsSprite animations, weighted random choice,
 * coroutine timers and easing, time formatting, UI color and alpha fades, card flips, movies and
 * screenshots. The IEnumerator methods do nothing until a MonoBehaviour starts them. AlternateFade
 * loops through FadeAlphaEach and WaitSeconds with no end of its own.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Donuts;
using Donuts.Common;
using UnityEngine;
using UnityEngine.UI;
using CriMana;

public static class GameUtility
{
    #region 定数

    /// <summary>
    /// Day counts used to bucket elapsed time into months and years; a month counts as 31 days.
    /// </summary>
    private const int OneMonth = 31;
    private const int OneYear = 365;

    #endregion 定数

    #region メソッド

    /// <summary>
    /// Restarts from frame 0 with the mesh hidden for one frame, then shows it and runs onPlay. The
    /// coroutine runs on ssSprite, so disabling it first cancels both.
    /// </summary>
    public static void Replay(SsSprite ssSprite, Action onPlay = null)
    {
        SimpleReplay(ssSprite);
        ssSprite.ToggleMeshRenderer(false);
        ssSprite.StartCoroutine(WaitFrame(
            () =>
            {
                ssSprite.ToggleMeshRenderer(true);
                if (onPlay != null) {
                    onPlay();
                }
            }));
    }

    public static void SimpleReplay(SsSprite ssSprite)
    {
        ssSprite.gameObject.SetActive(true);
        ssSprite.AnimFrame = 0;
        ssSprite.Play();
    }

    /// <summary>
    /// Subtracts each weight in turn from a random draw in [0, sum) and returns the index where it
    /// first drops below zero. With weights {1, 3}, a draw of 0 returns 0 and draws 1 to 3 return
    /// 1. A zero weight can never cross zero, so it is never picked.
    /// </summary>
    public static int WeightRandomPickup(IList<int> weights)
    {
        int total = UnityEngine.Random.Range(0, weights.Sum());
        int picked = 0;
        while (true)
        {
            total -= weights[picked];
            if (total < 0)
            {
                break;
            }
            picked++;
        }
        return picked;
    }

    /// <summary>
    /// With frames 0 or less the callback runs as soon as the coroutine starts.
    /// </summary>
    public static IEnumerator WaitFrame(Action callback, int frames = 1)
    {
        while (frames > 0)
        {
            yield return null;
            frames--;
        }
        callback();
    }

    public static IEnumerator WaitSeconds(Action callback, float seconds = 1f)
    {
        yield return new WaitForSeconds(seconds);
        callback();
    }

    /// <summary>
    /// The Raycast result is ignored, so a ray parallel to the z = 0 plane gets distance 0 and
    /// returns the ray origin.
    /// </summary>
    public static Vector3 ConvertScreenPosToWorldPos(Vector3 sPos)
    {
        float distanceToZero = 0.0f;
        Ray cameraRay = Camera.main.ScreenPointToRay(sPos);
        Plane centralPlane = new Plane(Vector3.forward, Vector3.zero);
        centralPlane.Raycast(cameraRay, out distanceToZero);
        return cameraRay.GetPoint(distanceToZero);
    }

    /// <summary>
    /// Quadratic ease-out: progress p becomes 1 - (1 - p)^2, so halfway gives 0.75. The final
    /// onUpdate(1) makes sure the end value is reached even if the loop stops short. A time of 0 or
    /// less produces only that call.
    /// </summary>
    public static IEnumerator Easing(float time, Action<float> onUpdate, Action onFinish = null)
    {
        for (float t = 0f; t < time; t += Time.deltaTime) {
            float r = 1f - (t / time);
            onUpdate(1f - r * r);
            yield return null;
        }
        onUpdate(1f);
        if (onFinish != null) {
            onFinish();
        }
    }

    /// <summary>
    /// The remainder comes from the Unix clock, not frame time, and is refreshed every 0.2 seconds.
    /// The loop runs while it is zero or more, so 0 is the last value reported before onFinished.
    /// </summary>
    public static IEnumerator UpdateTimer(long limitTime, Action<long> onUpdate, Action onFinished = null)
    {
        long startTime = Donuts.Common.Utility.GetUnixTime();
        long time = limitTime;

        while (time >= 0)
        {
            onUpdate(time);
            yield return new WaitForSeconds(0.2f);
            time = limitTime - Donuts.Common.Utility.GetUnixTime() + startTime;
        }

        if (onFinished != null)
        {
            onFinished();
        }
    }

    /// <summary>
    /// Multiplies RGB by rate and keeps alpha, so 0.5 halves brightness. Repeated calls compound.
    /// </summary>
    public static void ChangeColorRecursive(GameObject obj, float rate)
    {
        Func<Color, Color> colorChanger = c => new Color(c.r * rate, c.g * rate, c.b * rate, c.a);
        obj.GetComponentsInChildren<Graphic>().ForEach(g => g.color = colorChanger(g.color));
        obj.GetComponentsInChildren<Shadow>().ForEach(g => g.effectColor = colorChanger(g.effectColor));
    }

    /// <summary>
    /// Converts to local time and formats with the th-TH culture, so names and calendar follow that
    /// culture.
    /// </summary>
    public static string UnixTimetoDateString(int unixTime, string format = "yyyy/MM/dd(ddd) HH:mm:ss")
    {
        DateTime dt;
        DateTime unixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        dt = unixEpoch.AddSeconds(unixTime).ToLocalTime();
        return dt.ToString(format, new CultureInfo("th-TH", true));
    }

    /// <summary>
    /// TotalHours keeps hours from wrapping, so 90061 seconds gives 25:01:01.
    /// </summary>
    public static string UnixTimeToFormattedTime(long unixTime, string format = "{0:D2}:{1:D2}:{2:D2}")
    {
        var t = TimeSpan.FromSeconds(unixTime);
        return string.Format(format, (int)t.TotalHours, t.Minutes, t.Seconds);
    }

    /// <summary>
    /// 45 days falls in the month range and shows 45 / 31 = 1 month. 400 days shows 400 / 365 = 1
    /// year.
    /// </summary>
    public static string GetLastLoginTimeString(long lastLoginTime)
    {
        long time = Donuts.Common.Utility.GetUnixTime() - lastLoginTime;
        TimeSpan t = TimeSpan.FromSeconds(time);
        if (t.TotalHours < 1)
        {
            return t.Minutes + MessageManager.GetMessage(MessageID.LastLoginSuffixMinutes);
        }
        else if (t.TotalDays < 1)
        {
            return t.Hours + MessageManager.GetMessage(MessageID.LastLoginSuffixHours);
        }
        else if (t.TotalDays < OneMonth)
        {
            return t.Days + MessageManager.GetMessage(MessageID.LastLoginSuffixDays);
        }
        else if (t.TotalDays <= OneYear)
        {
            return (t.Days / OneMonth) + MessageManager.GetMessage(MessageID.LastLoginSuffixMonths);
        }
        else
        {
            return (t.Days / OneYear) + MessageManager.GetMessage(MessageID.LastLoginSuffixYears);
        }
    }

    public static IEnumerable<T> GetEnumValues<T>() where T : struct, IComparable, IFormattable, IConvertible
    {
        return Enum.GetValues(typeof(T)).Cast<T>();
    }

    /// <summary>
    /// Each root fades in, waits interval seconds, fades out, then the next root fades in, wrapping
    /// to the first after the last. The two actions are declared before assignment so each lambda
    /// can call the other. A root with no CanvasRenderer never gets its callback, and the cycle
    /// stops there.
    /// </summary>
    public static void AlternateFade(float fadeDuration, float interval, MonoBehaviour target, params GameObject[] renderers)
    {
        Action<GameObject> appear = null;
        Action<GameObject> disappear = null;
        appear = rootRenderer =>
        {
            var cbs = rootRenderer.gameObject.GetComponentsInChildren<CanvasRenderer>();
            var cb = new Action(() =>
            {
                target.StartCoroutine(WaitSeconds(() => disappear(rootRenderer), interval));
            });
            var config = new CanvasRendererFadeConfig(0, 1, fadeDuration, target, cb);
            FadeAlphaEach(cbs, config, true);
        };
        disappear = rootRenderer =>
        {
            var crs = rootRenderer.gameObject.GetComponentsInChildren<CanvasRenderer>();
            var cb = new Action(() =>
            {
                var r = renderers.Next(rootRenderer) ?? renderers[0];
                appear(r);
            });
            var config = new CanvasRendererFadeConfig(1, 0, fadeDuration, target, cb);
            FadeAlphaEach(crs, config, true);
        };
        foreach (var r in renderers)
        {
            r.GetComponentsInChildren<CanvasRenderer>().ForEach(x => x.SetAlpha(0));
        }
        appear(renderers[0]);
    }

    /// <summary>
    /// With isCallbackOnce, every renderer except the last gets a copy of the config without a
    /// callback. The callback then runs once for the whole group.
    /// </summary>
    public static void FadeAlphaEach(CanvasRenderer[] renderers, CanvasRendererFadeConfig config, bool isCallbackOnce = false)
    {
        var last = renderers.LastOrDefault();
        var defaultCallback = new CanvasRendererFadeConfig(config.From, config.To, config.Duration, config.Target, null);
        foreach(var renderer in renderers)
        {
            if(isCallbackOnce && renderer != last)
            {
                renderer.FadeAlpha(defaultCallback);
            }
            else
            {
                renderer.FadeAlpha(config);
            }
        }
    }

    /// <summary>
    /// The texture is swapped while the image is scaled to zero width, so the change is hidden
    /// mid-flip.
    /// </summary>
    public static IEnumerator FlipCard(RawImage image, Texture texture, Action callback = null)
    {
        float duration = 0.2f;
        iTween.ScaleTo(image.gameObject, new Vector3(0, 1, 1), duration);
        yield return new WaitForSeconds(duration);
        image.texture = texture;
        iTween.ScaleTo(image.gameObject, Vector3.one, duration);
        yield return new WaitForSeconds(duration);
        if (callback != null)
        {
            callback();
        }
    }

    /// <summary>
    /// If the resolved file is missing, nothing happens.
    /// </summary>
    public static void PlayMovie(string fileName)
    {
        var path = ResourceManager.Instance.GetFilePath(fileName);
        if (File.Exists(path))
        {
            Handheld.PlayFullScreenMovie(ResourceManager.GetFileUrl() + path);
        }
    }

    /// <summary>
    /// Waiting for the end of the frame lets ReadPixels see the rendered screen. The capture is
    /// cropped to a centered area between 3:2 and 16:9. At 2436x1125 the width becomes 1125 × 16 /
    /// 9 = 2000, read from 218 pixels in.
    /// </summary>
    public static IEnumerator CaptureScreen(Action<Texture2D> callback)
    {
        yield return new WaitForEndOfFrame();

        var sizeWithMask = new Vector2(ScreenManager.Width, ScreenManager.Height);
        var size = sizeWithMask;
        var aspect = ScreenManager.AspectRatio;
        if (aspect < (3.0f / 2.0f))
        {
            size.y = size.x / (3.0f / 2.0f);
        }
        else if (aspect > (16.0f / 9.0f))
        {
            size.x = size.y * (16.0f / 9.0f);
        }

        var texture = new Texture2D((int)size.x, (int)size.y, TextureFormat.RGB24, false);
        texture.ReadPixels(new Rect((sizeWithMask - size) / 2, size), 0, 0);
        texture.Apply();
        callback(texture);
    }

    #endregion メソッド
}
