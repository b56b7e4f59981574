/*
 * Fills a log scroll view with entry nodes and plays a cursor sound whenever the content has moved
 * more than 120 units since the last sound point. MakeList must run first so that content is set.
 */
using UnityEngine;
using UnityEngine.UI;

public class AdvLogScrollView : MonoBehaviour {

    [SerializeField]
    private ScrollRect scrollRect;

    private static Sprite scrollBarSprite;
    private RectTransform content;
    private float previousSoundPosition = 0;
	private bool ignoreSound;
	private const int ProvisionalNodeHeight = 120;

	public void MakeList() {
        content = scrollRect.content;
    }

    public void AddData(AdvLogListData data) {
		AdvLogNode.CreateInstance(node => {
			// The next move past the threshold, such as the shift caused by the added node, is
			// silent.
			ignoreSound = true;
			node.transform.SetParent(content, false);
			node.ChangeData(data);
		});
    }

	public void ToBottom() {
		ignoreSound = true;
		scrollRect.verticalScrollbar.value = 0;
	}

	public void OnValueChanged() {
		float y = content.anchoredPosition.y;
		float dragDistance = Mathf.Abs(y - previousSoundPosition);
		// For example, moving from 0 to 130 exceeds 120, plays the sound unless it is suppressed,
		// and makes 130 the new reference point.
		if (dragDistance > ProvisionalNodeHeight) {
			if (ignoreSound) {
				ignoreSound = false;
			} else {
				SoundManager.Instance.PlaySE(SE.SelectCursor);
			}
			previousSoundPosition = y;
		}
	}
}
