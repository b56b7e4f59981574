/*
 * Shows the pressed or released state of the left and right tap buttons from input. After
 * DeleteLeft only the right button remains, and it reacts to any input.
 */
using UnityEngine;

public class TapButton : MonoBehaviour
{
    [SerializeField]
    private SsSprite left;
    [SerializeField]
    private SsSprite right;
    [SerializeField]
    private SsAnimation[] leftDeactive;
    [SerializeField]
    private SsAnimation[] leftActive;
    [SerializeField]
    private SsAnimation[] rightDeactive;
    [SerializeField]
    private SsAnimation[] rightActive;

    private bool isCalibration;

    public void SetSpeed(float rate)
    {
        // Speed is rate divided by the frame rate of the first left animation, shared by both
        // sides.
        var speed = rate / leftActive[0].FPS;
        left.Speed = speed;
        right.Speed = speed;
    }

    public void DeleteLeft()
    {
        Destroy(left.gameObject);
        isCalibration = true;
    }

    public void UpdateState(InputManager input, bool isAddEvaluation)
    {
        // Index 1 of each animation array is used when an evaluation was added, index 0 otherwise.
        int evalNum = isAddEvaluation ? 1 : 0;
        if (isCalibration)
        {
            right.Animation = input.Any ? rightActive[evalNum] : rightDeactive[evalNum];
        }
        else
        {
            left.Animation = input.Left ? leftActive[evalNum] : leftDeactive[evalNum];
            right.Animation = input.Right ? rightActive[evalNum] : rightDeactive[evalNum];
        }
    }
}
