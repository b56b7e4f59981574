/*
 * Sets this object's RectTransform size to ScreenManager.CurrentResolution on Awake.
 */
using UnityEngine;

/// <summary>
/// Canvasの大きさを調整するやつ
/// </summary>
[RequireComponent(typeof(RectTransform))]
public class CanvasAdjuster : MonoBehaviour
{
    void Awake()
    {
        GetComponent<RectTransform>().sizeDelta = ScreenManager.CurrentResolution;
    }
}
