/*
 * Shows the map background and lets it be dragged only within the area where it still covers its
 * parent. Initialize queues the texture load and computes the drag range. It must run before
 * AnimateMap or dragging, or the range stays zero and clamping pins the map to the origin.
 * AnimateMap waits one second, tweens the position and scale, then iTween calls EnableDrag by
 * name. From then on OnDrag moves the map by the pointer delta, clamped to the range.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Donuts;
using Extensions.RectTransformExtension;

/// <summary>
/// マップそのもの
/// </summary>
public class MapPanel : MonoBehaviour, IDragHandler
{
    private const float AnimationTime = 0.3f;
    private const float AnimationDelay = 1f;

    [SerializeField]
    private RectTransform parentRect;
    /// <summary>マップのサイズ</summary>
    [SerializeField]
    private RectTransform rect;
    /// <summary>マップの表示先背景</summary>
    [SerializeField]
    private RawImage panel;

    private bool isEnableDrag;
    private Vector2 range;

    /// <summary>マップの大きさを返す</summary>
    public Vector2 Size { get { return rect.sizeDelta; } }

    public void Initialize(TaskQueue task, string fileName)
    {
        task.EnqueueLoadTexture(fileName, tex => panel.texture = tex);

        // Half the size difference in each direction. For example, a 1136×640 parent and a
        // 2000×1500 map give (-432,-430), which becomes ±432 by ±430. Abs keeps Mathf.Clamp's min
        // no greater than its max.
        range = (parentRect.sizeDelta - rect.sizeDelta) / 2;
        range.x = Mathf.Abs(range.x);
        range.y = Mathf.Abs(range.y);
    }

    /// <summary>
    /// 指定された座標へ移動するアニメーション
    /// </summary>
    /// <param name="latestCity">遅延後、移動する位置</param>
    public void AnimateMap(Vector2 latestCity)
    {
        // The city position is negated so the map shifts the city toward the parent's center,
        // within the clamp.
        iTween.MoveTo(
            gameObject, iTween.Hash(
                "position", clamp(-latestCity),
                "time", AnimationTime,
                "delay", AnimationDelay,
                "easeType", iTween.EaseType.linear));
        // The completion callback is looked up by the string "EnableDrag", so renaming that method
        // breaks dragging silently.
        iTween.ScaleTo(
            gameObject, iTween.Hash(
                "x", 1,
                "y", 1,
                "time", AnimationTime,
                "delay", AnimationDelay,
                "easeType", iTween.EaseType.linear,
                "oncomplete", "EnableDrag",
                "oncompletetarget", gameObject));
    }

    public void EnableDrag()
    {
        isEnableDrag = true;
    }

    /// <summary>
    /// ドラッグして移動
    /// </summary>
    /// <param name="data"></param>
    public void OnDrag(PointerEventData data)
    {
        // Drags are ignored until the zoom tween finishes and for as long as the tutorial is
        // active.
        if (isEnableDrag && !Donuts.Common.SingletonBase<TutorialManager>.Instance.InTutorial)
        {
            Vector2 position = transform.position;
            transform.position = clamp(position + data.delta);
        }
    }

    private Vector3 clamp(Vector2 vec)
    {
        // z is always 0.
        return new Vector3(Mathf.Clamp(vec.x, -range.x, range.x), Mathf.Clamp(vec.y, -range.y, range.y));
    }
}
