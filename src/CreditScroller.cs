/*
 * Scrolls the credit content upward on its own and hands control to a ScrollRect while the user
 * touches it. StartSilde makes the target taller by the text area's height and starts a coroutine
 * that moves it up one unit per tick. Pointer-down stops that coroutine and the ScrollRect's
 * inertia. Pointer-up or end-drag waits until the scroll velocity settles, then resumes the slide
 * from wherever the content was left.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// 下から上に撃ち上げる。ドラッグして移動させることも可能
/// </summary>
public class CreditScroller : MonoBehaviour, IEndDragHandler, IPointerDownHandler, IPointerUpHandler {
  private const float Speed = 0.01f;
  private const float MoveDelta = 1f;
  private const float ElasticBorder = 10f;

  [SerializeField] private RectTransform target;
  [SerializeField] private RectTransform textArea;
  [SerializeField] private ScrollRect scrollRect;

  private float defaultSizeY;

  /// <summary>
  /// 流れスタート
  /// </summary>
  public void StartSilde() {
    // The starting height is kept so the slide stops once the content has risen by exactly the
    // added text height. With a 600-high target and 2000 of text, it stops at y = 2000.
    defaultSizeY = target.sizeDelta.y;
    target.sizeDelta = new Vector2(target.sizeDelta.x, target.sizeDelta.y + textArea.sizeDelta.y);

    StartCoroutine(slideAnimation());
  }

  private IEnumerator slideAnimation() {
    while(target.anchoredPosition.y < target.sizeDelta.y - defaultSizeY) {
      target.anchoredPosition = new Vector2(target.anchoredPosition.x, target.anchoredPosition.y + MoveDelta);
      yield return new WaitForSeconds(Speed);
    }
  }

  public void OnPointerDown(PointerEventData eventData) {
    StopAllCoroutines();
    scrollRect.StopMovement();
  }

  public void OnPointerUp(PointerEventData eventData) {
    StopAllCoroutines();
    StartCoroutine(checkElastic());
  }

  public void OnEndDrag(PointerEventData eventData) {
    StopAllCoroutines();
    StartCoroutine(checkElastic());
  }

  private IEnumerator checkElastic() {
    var oldVelocity = 0f;
    // Checks once per frame until the squared velocity changes by no more than 10 between frames,
    // or until the ScrollRect is disabled. Because oldVelocity starts at 0, a fling with a squared
    // velocity above 10 waits at least one frame.
    while(scrollRect.enabled && Mathf.Abs(oldVelocity - scrollRect.velocity.sqrMagnitude) > ElasticBorder) {
      oldVelocity = scrollRect.velocity.sqrMagnitude;
      yield return null;
    }

    // Both pointer-up and end-drag start this; each stops any running one first, so only one
    // restarts the slide.
    scrollRect.StopMovement();

    // 自動スワイプを再開させる
    StartCoroutine(slideAnimation());
  }
}
