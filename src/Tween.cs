/*
 * Slides an object in from off screen to its resting local position over 0.4 seconds with
 * ease-out, then fires OnFinish and sets DidFinish. Hide parks the object far away while
 * remembering its resting position. StartTween begins from a point rate screens away on the chosen
 * side.
 */
using UnityEngine;

/// <summary>
/// 画面外から徐々にくるくんやつ
/// </summary>
public class Tween : MonoBehaviour
{
    const float AnimationTime = 0.4f;

    readonly Vector2 FarAway = new Vector2(0, 10000);

    [SerializeField, Header("画面何枚分離れているか")]
    float rate = 0.5f;

    [SerializeField, Header("どこから来るか")]
    Direction direction;

    /// <summary>
    /// アニメーションが終わった際のコールバック
    /// </summary>
    public event System.Action OnFinish;

    /// <summary>
    /// アニメーションが終わったかどうか
    /// </summary>
    public bool DidFinish;

    Vector2 startPosition;
    Vector2? endPosition;

    /// <summary>
    /// 画面外に移動
    /// </summary>
    public void Hide()
    {
        endPosition = transform.localPosition;
        transform.localPosition = FarAway;
    }

    public void StartTween()
    {
        // Keeps the position saved by Hide or an earlier run; otherwise the current position
        // becomes the target.
        endPosition = endPosition == null ? transform.localPosition : endPosition;
        startPosition = endPosition.Value;
        // For example, a MaxResolution of (1920, 1080) and rate 0.5 give a distance of (960, 540).
        // From Left, the start x becomes -960 while y stays at the resting y.
        var distance = ScreenManager.MaxResolution * rate;
        if (direction == Direction.Left)
        {
            startPosition.x = -distance.x;
        }
        else if (direction == Direction.Right)
        {
            startPosition.x = distance.x;
        }

        if (direction == Direction.Bottom)
        {
            startPosition.y = -distance.y;
        }
        else if (direction == Direction.Top)
        {
            startPosition.y = distance.y;
        }
        transform.localPosition = startPosition;
        StartCoroutine(tween());
    }

    System.Collections.IEnumerator tween()
    {
        for (float t = 0; t < AnimationTime; t += Time.deltaTime)
        {
            // Ease-out: at t = 0.2, r = 0.5 and progress is 1 - 0.25 = 0.75.
            var r = 1 - t / AnimationTime;
            transform.localPosition = Vector2.Lerp(startPosition, endPosition.Value, 1 - r * r);
            yield return null;
        }
        // Snaps to the exact end position, since the loop stops before t reaches AnimationTime.
        transform.localPosition = endPosition.Value;
        if (OnFinish != null) OnFinish();
        DidFinish = true;
    }

    /// <summary>
    /// カメラから見てどの向きに移動させるのか
    /// </summary>
    public enum Direction
    {
        Left,
        Right,
        Top,
        Bottom,
    }
}
