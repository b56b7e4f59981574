/*
 * Shows an animated arrow that bobs from a given position 10 units down. The arrow texture loads
 * on the first Show only.
 */
using Donuts.Common;
using uTools;
using UnityEngine;

public class TutorialPointerManager : SingletonMonoBehaviour<TutorialPointerManager>
{
    [SerializeField]
    uTweenPosition tween = null;

    private readonly Vector3 MoveDistance = new Vector3(0, -10, 0);
    /// <summary>
    /// ShowForClickButton adds this offset to the button's position. For a button at (100, 200) the
    /// arrow tweens from (100, 275) to (100, 265).
    /// </summary>
    private readonly Vector3 ButtonArrowDistance = Vector3.up * 75;

    bool initialized = false;

    public void Show(Vector2 pos)
    {
        if(!initialized)
        {
            ResourceManager.Instance.LoadTexture("tutorial_arrow.png", t => tween.GetComponent<UnityEngine.UI.RawImage>().texture = t);
            initialized = true;
        }

        tween.from = pos;
        tween.to = ((Vector3)pos) + MoveDistance;
        tween.Play(PlayDirection.Forward);
        tween.gameObject.SetActive(true);
    }

    public void ShowForClickButton(GameObject button)
    {
        Show((button.transform.position + ButtonArrowDistance));
    }

    public void Hide()
    {
        tween.gameObject.SetActive(false);
    }
}
