using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A card in the result display of a team battle round: icon, attack and HP with bonuses, and
/// marks for the bonuses it got. It shakes when its side takes damage.
/// </summary>
public class PerforMatchBattleAnimationResultCard : MonoBehaviour
{
	[SerializeField] private CardIcon icon;
	[SerializeField] private Text atk;
	[SerializeField] private Text hp;
	[SerializeField] private GameObject teamBonusMark;
	[SerializeField] private GameObject advantageBonusMark;

	private Vector3 basePosition;
	private bool isShaking;

	public void SetData(PerforMatchBattleAnimationCard card)
	{
		icon.SetData(card.Master);
		atk.text = card.Atk.ToString();
		hp.text = card.Hp.ToString();
		teamBonusMark.SetActive(card.TeamBonus != null);
		advantageBonusMark.SetActive(card.AdvantageBonus != null);
		gameObject.SetActive(true);
	}

	/// <summary>
	/// Shakes sideways by up to "x" for "time" seconds (iTween's shake keys), then settles back.
	/// </summary>
	public void Shake(Hashtable args)
	{
		float amount = args.ContainsKey("x") ? System.Convert.ToSingle(args["x"]) : 0f;
		float time = args.ContainsKey("time") ? System.Convert.ToSingle(args["time"]) : 0f;
		if (isShaking)
		{
			StopAllCoroutines();
			transform.localPosition = basePosition;
		}
		StartCoroutine(shake(amount, time));
	}

	IEnumerator shake(float amount, float time)
	{
		isShaking = true;
		basePosition = transform.localPosition;
		for (float t = 0f; t < time; t += Time.deltaTime)
		{
			// The swing shrinks as the shake runs out.
			var swing = amount * (1f - t / time);
			transform.localPosition = basePosition + Vector3.right * Random.Range(-swing, swing);
			yield return null;
		}
		transform.localPosition = basePosition;
		isShaking = false;
	}
}
