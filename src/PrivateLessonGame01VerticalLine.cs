/*
 * A measure line that the manager places each frame with the same time-to-x mapping as notes,
 * deactivating itself past the end X. Initialize sets its wake time, parent and spawn position,
 * then activates it.
 */
using UnityEngine;

/// <summary>
/// P-Lesson05:ゲーム
/// 縦線
/// </summary>
public class PrivateLessonGame01VerticalLine : MonoBehaviour
{
    [SerializeField]
    private PrivateLessonGame01Manager manager;

    /// <summary>
    /// The time at which this line crosses the check X.
    /// </summary>
    private float wakeTime;

    void Update()
    {
        //終わりの位置に到達していたら
        if (manager.IsNoteEndPositionX(this.transform, wakeTime))
        {
            this.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// The existing z is kept; only x and y are set.
    /// </summary>
    public void Initialize(PrivateLessonGame01Manager.PrivateLessonGame01Param param, float wakeTime, float positionY)
    {
        this.wakeTime = wakeTime;
        this.transform.SetParent(param.Parent);
        this.transform.localPosition = new Vector3(param.NoteStartX, positionY, this.transform.localPosition.z);
        this.gameObject.SetActive(true);
    }
}
