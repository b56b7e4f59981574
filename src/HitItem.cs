/*
 * Shows the judgment animation for a hit, a pooled hit effect for good-or-better results and,
 * optionally, the updated score. OnChange switches between the two animation sets.
 */
using Donuts;
using UnityEngine;

public class HitItem : SistersTimeAnimeToggler
{
	const int InstanceNum = 8;

	[SerializeField] SsSprite evaluationAnime;
	[SerializeField] SsAnimation[] evaluationDFData;
	[SerializeField] SsAnimation[] evaluationEXData;

	[SerializeField] NumberFader score;

	bool isExtra = false;
	SimplePool<SsSprite> hitEffectPool;

	void Start()
	{
		// Up to eight effect sprites are pooled, so overlapping hits reuse instances.
		hitEffectPool = new SimplePool<SsSprite>( anime, InstanceNum );
	}

	public void Play( Evaluation evaluation, int score, bool showScore )
	{
		var anims = isExtra ? evaluationEXData : evaluationDFData;
		// The animation arrays have no slot for evaluation value 0: value 1 maps to index 0.
		evaluationAnime.Animation = anims[( int ) evaluation - 1];
		evaluationAnime.SimpleReplay();

		if((int)evaluation >= (int)Evaluation.Good)
		{
			var eff = hitEffectPool.GetInstance();
			eff.Animation = isExtra ? exData : dfData;
			// Deactivating the sprite when its animation ends lets the pool hand it out again.
			eff.AnimationFinished = _ => eff.gameObject.SetActive(false);
			eff.SimpleReplay();
		}

        if(showScore)
		{
			this.score.UpdateNumber( score );
		}
	}

	public override void OnChange( bool isExtra )
	{
		this.isExtra = isExtra;
	}
}
