/*
 * Loader scene that starts loading the LiveStageMain level additively and asynchronously, with no
 * BGM or background of its own.
 */
using Donuts;
using Donuts.Network;
using NetworkModel;
using UnityEngine;


public class LiveStageLoader : SceneBase {
	[SerializeField] private Texture dummy;

	protected override bool isAnimationScene { get { return true; } }
	protected override BgmID bgm { get { return BgmID.None; } }
	protected override Background background { get { return Background.None; } }

	void Start()
	{
		startTask( () =>
		{
			Application.LoadLevelAdditiveAsync( "LiveStageMain" );
		});
	}
}
