/*
 * Pops up a direction prompt. Show activates the window, positions it, flips the striped frame
 * 180° about Y when asked, reveals the direction child and plays the in animation. Hide plays the
 * out animation, and when the AnimationCallback's OnFinish fires, AnimationOutFinish hides the
 * direction child and the window. Start attaches that handler.
 */
using UnityEngine;

public class PrivateLessonGame03CommandWindow : MonoBehaviour
{
    [SerializeField]
    private GameObject[] gameObjectDirections;

    [SerializeField]
    private Transform transformFrame;

    [SerializeField]
    private Animation animation;

    [SerializeField]
    private CanvasGroup canvasGroup;

    [SerializeField]
    private AnimationCallback animationCallBack;

    private GameObject lastDirection;

    void Start()
    {
        this.animationCallBack.OnFinish += this.AnimationOutFinish;
    }

    public void Show(PrivateLessonGame03Flick.Direction direction, Vector3 pos, bool flip)
    {
        this.gameObject.SetActive(true);
        this.transform.localPosition = pos;

        // しましまの向きを変える
        this.transformFrame.SetEulerAnglesY(flip ? 180 : 0);
        // Alpha is restored to fully visible each time the window is shown.
        this.canvasGroup.alpha = 1f;

        // The enum value is used as an index, so gameObjectDirections must follow the Left, Top,
        // Right, Bottom order.
        GameObject go = this.gameObjectDirections[(int)direction];
        go.SetActive(true);
        // Remembered so the out-finish handler hides exactly the child that was shown.
        this.lastDirection = go;

        this.animation.Play("P-Lesson03_flick_in");
    }

    public void Hide()
    {
        this.animation.Play("P-Lesson03_flick_out");
    }

    public void AnimationOutFinish()
    {
        // アニメーションコールだと、Playした時点で非表示になっちゃう
        // 終了先にした上に、アニメーション終わった時点のを取れるようにした
        lastDirection.SetActive(false);
        // Deactivation waits until the out animation reports it has finished.
        this.gameObject.SetActive(false);
    }
}
