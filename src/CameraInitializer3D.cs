/*
 * Scales the camera's local Z by 1.5 / ScreenManager.AspectRatio when that is above 1. For
 * example, aspect 1.2 gives 1.25, turning z -10 into -12.5.
 */
using UnityEngine;

public class CameraInitializer3D : MonoBehaviour
{
    void Awake()
    {
        // アスペクト比ごとに縮尺を調整
        float ratio = 1.5f / ScreenManager.AspectRatio;
        if (ratio <= 1.0f)
        {
            // くるっと表現で歪まないのは1.0まで
            return;
        }
        transform.SetLocalPositionZ(transform.localPosition.z * ratio);
    }
}
