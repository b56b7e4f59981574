/*
 * Tracks the player's HP during a live and drives the HP meter and danger visuals. It also runs
 * the game-over flow. Initialize must run first: it sets MaxHP, restores or fills HP and builds
 * the per-evaluation damage table that UpdateHP indexes. Every change goes through AddHP, which
 * clamps HP, redraws the meter and, at zero HP outside the tutorial, plays the game-over overlay.
 * That overlay leads into onDead's chain of continue, purchase and exit popups.
 */
using Donuts;
using Donuts.Common;
using Donuts.Network;
using NetworkModel;
using UnityEngine;

public class HPManager : MonoBehaviour {
	[SerializeField] LiveStageManager manager;
	[SerializeField] SsSprite meter;
	[SerializeField] GameObject[] dangers;
	[SerializeField] PauseMenu pauseMenu;

	[SerializeField] SsSprite bar;
	[SerializeField] SsAnimation barNormal;
	[SerializeField] SsAnimation barDanger;

	int[] fluctuations;

    const float DangerBorder = 0.2f;

	public int HP { get; private set; }
	public int MaxHP { get; private set; }
	public bool IsDanger { get; private set; }

	public void Initialize(int maxHP)
	{
		var status = LiveStagePlayStatus.Instance;
		MaxHP = maxHP;
		// HP starts at 0, so this adds the saved HP when resuming, or the full MaxHP otherwise.
		AddHP( status.HP != 0 ? status.HP : maxHP );

		var config = LiveStageConfig.Instance;
		int[] baseFluctuations = ( status.Chart.Category != ChartCategory.MultiPanic) ? config.damages : config.bigHallDamages;

		fluctuations = new int[baseFluctuations.Length];
		for ( int i = 0; i < baseFluctuations.Length; i++ )
		{
			// Scales each base value and rounds it, e.g. -10 with a DamageRate of 1.5 becomes -15.
			fluctuations[i] = Mathf.RoundToInt( baseFluctuations[i] * status.DamageRate );
		}
	}

	public void UpdateHP( Evaluation evaluation )
	{
		// The evaluation's integer value indexes the table, so the config arrays must have an
		// entry for each evaluation.
		AddHP( fluctuations[( int ) evaluation] );
	}

	public void AddHP( int hp )
	{
		HP = Mathf.Clamp( HP + hp, 0, MaxHP );

		float rate = ( float ) HP / ( float ) MaxHP;
		meter.AnimFrame = Mathf.Lerp( 0f, meter.EndFrame, rate );

		// Visuals toggle only when the rate crosses 0.2. With MaxHP 100, HP 20 enters danger and
		// HP 21 leaves it.
		if( !IsDanger && rate <= DangerBorder)
		{
			IsDanger = true;
			dangers.ForEach(d => d.SetActive( true ));
			bar.Animation = barDanger;
		}
		else if( IsDanger && rate > DangerBorder )
		{
			IsDanger = false;
			dangers.ForEach( d => d.SetActive( false ) );
			bar.Animation = barNormal;
		}

		var isTutorial = SingletonBase<TutorialManager>.Instance.InTutorial;

		if ( HP == 0 && !isTutorial )
		{
			manager.PlayOverlay( OverlayType.GameOver, onDead );
		}
	}

	void onDead()
	{
		// In PvP there is no continue offer, and the session ends at once.
		if(manager.Type == LiveType.Pvp)
		{
			retire();
			return;
		}

		int cost = ServerConstKey.LiveContinuePrice.GetValue();
		long coin = SingletonBase<Player>.Instance.UserStatus.coin;


		// Closing a continue or purchase popup without accepting leads here to an exit
		// confirmation. Choosing No closes it and reruns onDead, so the offer comes back. Choosing
		// Yes unhooks that and retires.
		System.Action cancelAction = () =>
		{
			BasePopUp<SimplePopup>.CreateInstance( popup =>
			{
				popup.OnClose += onDead;

				popup.AddTitle();
				popup.AddTopInformation( MessageID.LiveStageExitConfirm, LiveStagePlayStatus.Instance.PointName );
				popup.AddButton( MessageID.ButtonLabelYes, () =>
				{
					popup.OnClose -= onDead;
					retire();
				}, MessageID.ButtonLabelNo, null, resume:false );

			}, PopUpAlphaType.Light );
		};

		if ( coin < cost )
		{
			BasePopUp<SimplePopup>.CreateInstance( popup =>
			{
				popup.OnClose += cancelAction;

				popup.AddTitle();
				popup.AddTopInformation( MessageID.LiveStagePurchaseConfirm, cost );
				popup.AddButton( MessageID.ButtonLabelYes, () =>
				{
					popup.OnClose -= cancelAction;
					// Closing the purchase popup without buying falls back to the exit
					// confirmation. A successful purchase swaps that handler for onDead, so hiding
					// the popup restarts the flow with the new coin balance.
					BasePopUp<CoinPurchasePopup>.CreateInstance( p =>
					{
						p.OnClose += cancelAction;
						p.SetPurchaseSucceededAction( () =>
						{
							p.OnClose -= cancelAction;
							p.OnClose += onDead;
							p.Hide();
						} );
					}, PopUpAlphaType.Light );
				}, MessageID.ButtonLabelNo, null, resume: false );

			}, PopUpAlphaType.Light );
		}
		else
		{
			BasePopUp<SimplePopup>.CreateInstance( popup =>
			{
				popup.OnClose += cancelAction;

				popup.AddTitle();
				popup.AddTopInformation( MessageID.LiveStageContinueConfirm, cost );
				popup.AddBeforeAfterArea( PopupPartBeforeAfter.Type.Coin, coin, coin - cost );
				popup.AddButton( MessageID.ButtonLabelYes, () =>
				{
					// The cancel handler is removed before the request so that closing this popup
					// after Yes does not open the exit confirmation.
					popup.OnClose -= cancelAction;
					var request = SingletonBase<Donuts.Network.ApiClient>.Instance.MakeRequest<ResLiveStageContinue>(
					new StringParam<long>( "playId", manager.Data.playId )
					);

					request.DoRetry = true;
					// On success the local user status takes the server's values, HP is refilled
					// to MaxHP and play resumes.
					request.OnSuccess += ( res ) =>
					{
						Copier.CopyProperty( res.userStatus, SingletonBase<Player>.Instance.UserStatus );
						AddHP( MaxHP );
						pauseMenu.Unpause();
					};
					StartCoroutine( request.Connect() );
				}, MessageID.ButtonLabelNo, null, resume: false );

			}, PopUpAlphaType.Light );
		}
	}

	void retire()
	{
		manager.DeleteSession();
		manager.MoveScene( Scene.None );
	}
}
