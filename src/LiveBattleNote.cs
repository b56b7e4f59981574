/*
 * Shows one note at a point on a ring, with a sprite chosen from its id, and records the beat it
 * should be hit on. PlayEvaluation then shows the judgement sprite and plays the matching clip.
 */
using UnityEngine;
using UnityEngine.UI;
using Donuts.Common;
using Random = UnityEngine.Random;

public class LiveBattleNote : MonoBehaviour
{
	private const float RadisMin = 200f / 3;
	private const float RadisMax = 200f;

	[SerializeField] private Image image;
	[SerializeField] private Sprite[] noteSprites;

	[SerializeField] private SpriteRenderer evaluationImage;
	[SerializeField] private Sprite[] evaluationSprites;

	[SerializeField] private Animation animation;
	[SerializeField] private ParticleSystem missParticle;
	[SerializeField] private Color[] missParticleColors;

	private Vector3 tempVector;

	public int Id { get; private set; }
	public int JustBeat { get; private set; }

	public void Show(int id, int beat, float angle)
	{
		// Sprite index is id/2 capped at 3: ids 0–1 give 0, 2–3 give 1, 4–5 give 2, and 6 or more
		// give 3.
		var noteId = Mathf.Min(id / 2, 3);

		Id = id;
		// Target beat is 2 beats after spawn, or 4 for id 4 or more: beat 10 with id 5 gives 14.
		JustBeat = beat + (id >= 4 ? 4 : 2);
		((LiveBattleSE)id).Play();

		// Id 1 sits at the centre; others use a random radius from about 66.7 to 200 along the
		// angle, in radians.
		var radis = id == 1 ? 0 : Random.Range(RadisMin, RadisMax);
		tempVector.Set(radis * Mathf.Cos(angle), radis * Mathf.Sin(angle), 0);
		transform.position = tempVector;
		// Moving it to last sibling draws the newest note on top.
		transform.SetAsLastSibling();
		gameObject.SetActive(true);

		image.color = Color.white;
		image.sprite = noteSprites[noteId];
		image.SetNativeSize();
		image.transform.AddEulerAnglesZ(Random.Range(0, 360));

		missParticle.startColor = missParticleColors[noteId];

		animation.PlayDefault();
	}

	public virtual void PlayEvaluation(LiveBattleEvaluation evaluation)
	{
		evaluationImage.gameObject.SetActive(true);
		// The evaluation's value indexes both the sprite array and the animation clip.
		evaluationImage.sprite = evaluationSprites[(int)evaluation];
		animation.Play((int)evaluation);
	}
}
