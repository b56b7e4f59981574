/*
 * On Awake this widens each active orthographic camera when the screen is narrower than a 1.5
 * aspect ratio, destroys the mask object when ScreenManager reports no mask is needed, and limits
 * auto-rotation to landscape.
 */
using UnityEngine;

/// <summary>
/// カメラを初期化（調整）するやつ
/// </summary>
public class CameraInitializer : MonoBehaviour
{
    /// <summary>
    /// マスク用オブジェクト
    /// </summary>
    [SerializeField]
    GameObject maskObject;
    void Awake()
    {
        // For example, an AspectRatio of 1.2 gives x = 1.25, so each orthographicSize grows by
        // 25%. At 1.5 or above, x is at most 1 and sizes stay the same.
        float x = 1.5f / ScreenManager.AspectRatio;
        if (x > 1)
        {
            Object.FindObjectsOfType<Camera>().ForEach(camera =>
            {
                camera.orthographicSize *= x;
            });
        }
        if (!ScreenManager.NeedMask())
        {
            Destroy(maskObject);
        }
        Screen.autorotateToPortrait = false;
        Screen.autorotateToPortraitUpsideDown = false;
        Screen.autorotateToLandscapeLeft = true;
        Screen.autorotateToLandscapeRight = true;
        Screen.orientation = ScreenOrientation.AutoRotation;
    }
}
