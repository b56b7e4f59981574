/*
 * Tracks combo count, max combo and a skill point value from 0 to 5. Each combo updates the
 * display, may play an effect, and may add points through UpdatePoint, which swaps gauge sprites
 * when the whole-point level changes.
 */
using UnityEngine;
using UnityEngine.UI;

public class LiveBattleSkillGauge : MonoBehaviour
{
	/// <summary> 最大ゲージポイント </summary>
	private const int MaxPoint = 5;
	/// <summary> ポイント加算計算を継続する最大コンボ数 </summary>
	private const int SlopeLimit = 50;
	/// <summary> ポイント加算計算時の傾き </summary>
	private const float Slope = 0.0022f;
	/// <summary> ポイント加算計算時の切片 </summary>
	private const float Intercept = 0.05f;

	[SerializeField] private SpriteNumber[] combos;
	[SerializeField] private SpriteNumber[] comboEffects;
	[SerializeField] private Animation[] comboAnimations;
	[SerializeField] private Animation comboEffectAnimation;
	[SerializeField] private int[] comboEffectPlayCycles;
	[SerializeField] private Image gaugeBase;
	[SerializeField] private Sprite[] gaugeBaseSprites;
	[SerializeField] private Image gauge;
	[SerializeField] private Sprite[] gaugeSprites;
	[SerializeField] private Image number;
	[SerializeField] private Sprite[] numberSprites;
	[SerializeField] private ParticleSystem effect;
	[SerializeField] private GameObject maxEffect;
	[SerializeField] private bool playSe;

	/// <summary> 現在のコンボ数 </summary>
	public int Combo { get; private set; }

	/// <summary> 今回最大コンボ数 </summary>
	public int MaxCombo { get; private set; }

	/// <summary> 現在のポイント </summary>
	public float Point { get; private set; }

	/// <summary> 現在表示中のゲージのインデックス </summary>
	private int comboIndex;

	/// <summary> コンボを加算する </summary>
	public void AddCombo(bool isAddPoint)
	{
		Combo++;
		if (Combo > MaxCombo)
		{
			MaxCombo = Combo;
		}
	
		// Display 0 is used below SlopeLimit (50) combos, and display 1 from 50 on.
		var index = Combo < SlopeLimit ? 0 : 1;
		if (index != comboIndex)
		{
			combos[index].gameObject.SetActive(true);
			combos[comboIndex].gameObject.SetActive(false);
			comboIndex = index;
			if (playSe && Combo == SlopeLimit)
			{
				LiveBattleSE.Combo50.Play();
			}
		}
		combos[index].SetNumber(Combo);
		comboAnimations[index].Stop();
		comboAnimations[index].Play();
	
		// The effect plays every comboEffectPlayCycles[index] combos, so each display has its own
		// interval.
		if (Combo % comboEffectPlayCycles[index] == 0)
		{
			comboEffects[index].SetNumber(Combo);
			comboEffectAnimation.Stop();
			comboEffectAnimation.Play(index);
		}
	
		if (isAddPoint)
		{
			// Gain rises linearly with combo and stops rising at 50: combo 10 gives 0.0022*10+0.05
			// = 0.072, and combo 50 or more gives 0.16.
			UpdatePoint(Slope * Mathf.Min(SlopeLimit, Combo) + Intercept);
		}
	}

	/// <summary> コンボをリセットする </summary>
	public void ResetCombo()
	{
		Combo = 0;
		combos[0].SetNumber(Combo);
		combos[0].gameObject.SetActive(true);
		combos[1].gameObject.SetActive(false);
	}

	/// <summary> ポイントを更新する </summary>
	public void UpdatePoint(float diff)
	{
		// The point is clamped to 0..MaxPoint, so a large negative diff empties the gauge.
		var point = Mathf.Clamp(Point + diff, 0, MaxPoint);
	
		var pointInt = (int)point;
		var isMax = pointInt == MaxPoint;
		// Sprites, particles and SE change only when the whole part changes, e.g. 1.9 to 2.05.
		if ((int)Point != pointInt)
		{
			gaugeBase.sprite = gaugeBaseSprites[pointInt];
			gauge.sprite = gaugeSprites[pointInt];
			number.sprite = numberSprites[pointInt];
			effect.Play();
			maxEffect.SetActive(isMax);
			if (playSe && point > Point)
			{
				(isMax ? LiveBattleSE.GaugeMax : LiveBattleSE.GaugeUp).Play();
			}
		}
		// The fill shows the fraction toward the next level, e.g. 2.3 gives 0.3, and is full at 5.
		gauge.fillAmount = isMax ? 1 : (point - pointInt);
		Point = point;
	}
}
