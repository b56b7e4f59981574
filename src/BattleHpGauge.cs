/*
 * Scales a gauge along X to show a battler's HP. SetUp stores the maximum and a direction (-1 for
 * the player side, 1 otherwise) that mirrors the scale. Animate steps from the last shown value to
 * the new one over ten frames, and SkipAnimation jumps straight to the battler's current HP.
 */
using System.Collections;
using UnityEngine;


/// <summary>
///     HPゲージ。
/// </summary>
public class BattleHpGauge : MonoBehaviour
{
    /// <summary>
    ///     アニメーションのフレーム数。
    /// </summary>
    private const int AnimationFrame = 10;
	
	[SerializeField] private Battler	battler;
    [SerializeField] private FrameTween tween;

    private int direction;
    private long maxHp;
    private long prevHp;


    public void SetUp(Battler.Type type, long maxHp)
    {
        this.maxHp		= maxHp;
        this.direction	= type == Battler.Type.Player ? -1 : 1;
        tween.StartTween();
    }

    public void Animate(long hp)
    {
        StartCoroutine(this.animate(this.prevHp, hp));
        // prevHp starts at 0, so the first call animates up from an empty gauge.
        this.prevHp = hp;
    }

    private IEnumerator animate(long prevHp, long hp)
    {
        for (int i = 1; i <= AnimationFrame; i++)
        {
            // For example, with maxHp 1000 and a change from 800 to 500, frame 1 gives t = 770,
            // which sets the scale to 0.77 times direction.
            float t = Mathf.Lerp(prevHp, hp, i / (float)AnimationFrame);
            this.transform.SetLocalScaleX(t / this.maxHp * this.direction);
            yield return null;
        }
    }

    public void SkipAnimation()
    {
        StopAllCoroutines();
        this.tween.SkipTween();
        this.transform.SetLocalScaleX(this.battler.Hp / (float)this.maxHp * this.direction);
    }
}
