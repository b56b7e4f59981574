/*
 * Runs the PvP result scene. Start reads the load parameter and has the waiting manager poll for
 * the result; on success it builds Data and sets up the score and event pages with one TaskQueue.
 * After the queued loads, the score page is shown and the waiting manager is destroyed. When a
 * page's last tween finishes, the tap prompt appears, and OnTapNext moves from the score page to
 * the event page and from there to the live stage result scene. param must be set before the
 * result arrives because Data reads the formation from it.
 */
using System;
using Donuts;
using Donuts.Network;
using NetworkModel;
using UnityEngine;

/// <summary>
/// PvP終了後の結果画面クラス
/// </summary>
public class PvpResultManager : SceneBase
{
	/// <summary>
	/// 今の後ろについてるユニット
	/// </summary>
	[SerializeField]
	GameObject chara;
	
	/// <summary>
	/// 前半のスコアパートのプレハブ
	/// </summary>
	[SerializeField]
	PvpResultScore scorePart;

	/// <summary>
	/// 後半のイベントパートのプレハブ
	/// </summary>
	[SerializeField]
	PvpResultEvent eventPart;
	
	/// <summary>
	/// タップしてくださいBlinker
	/// </summary>
	[SerializeField]
    AdditiveBlinkerBase tapToNext;

	/// <summary>
	/// ウエイティングマネージャ
	/// </summary>
	[SerializeField]
    PvpWaitingManager waitingManager;
    
    PvpResultLoadParameter param;
    
    Data data;
	
    protected override bool isOldDesign 
	{
		get { return false; }
	}

	void Start()
    {
        waitingManager.Initialize();
        // Subscribed before Connect is started, so the Success answer reaches this handler.
        waitingManager.OnSuccess += (res) => {
            Action onFinish = ()=>{
                tapToNext.transform.parent.gameObject.SetActive(true);
                tapToNext.StartBlink(0.25f, 1.0f);
            };

            //受信した結果から表示用データを生成する
            data = new Data(this, ( ResPvpLiveResult )res);
            // Both pages are set up at once so their texture loads share initTask; only the score
            // page is shown at first.
            scorePart.Initialize(initTask, data, onFinish);
            eventPart.Initialize(initTask, data, onFinish);

            // Queued after the loads, so the page appears with its textures in place.
            initTask.Enqueue(() => {
                chara.SetActive(true);
                showPart(scorePart);
                Destroy(waitingManager.gameObject);
            });
            initTask.Start();
        };
        startTask(() => {
            param = SceneManager.Instance.LoadParameter as PvpResultLoadParameter;
            waitingManager.Connect<ResPvpLiveResult>(param.ParamCreator);
        });
    }

	/// <summary>
	/// タップした時に反応する関数（スコアパートからイベントへ）
	/// </summary>
	public void OnTapNext ()
	{
        tapToNext.transform.parent.gameObject.SetActive(false);
        tapToNext.StopBlink();
		// An active score page means this is the first tap; otherwise the event page is up and the
		// scene changes.
		if (scorePart.gameObject.activeSelf) {
            chara.SetActive(true);
			scorePart.gameObject.SetActive(false);
			showPart(eventPart);
		} else {
			// The next scene gets the same formation and ScoreManager from the load parameter,
			// plus the server result.
			var param = new LiveStageResultLoadParameter(this.param.UnitMemberList, this.param.ScoreManager, data.Result);
			SceneManager.Instance.LoadScene(Scene.LiveStageResult, param);
		}
		SoundManager.Instance.PlaySE(SE.ButtonTap);
	}

	void showPart(MonoBehaviour part)
	{
		part.gameObject.SetActive(true);
		// Starts every FrameTween under the page, including the one whose finish shows the tap
		// prompt.
		part.GetComponentsInChildren<FrameTween>().ForEach(t => t.StartTween());
	}

    public class Data
    {
        public Data(PvpResultManager self, ResPvpLiveResult result)
        {
            Result     = result;
            MatchResult = (MatchResult)Result.userEventResult.matchResultType;
            // The player's leader is the first member of the formation.
            Leader      = self.param.UnitMemberList[0];
            // Rival info comes from the session, not from the result response.
            RivalInfo   = Player.Instance.GetSession<RivalPvpEventStatus>(SessionKey.PvpRival);

        }
        public ResPvpLiveResult Result { get; private set; }
        public MatchResult MatchResult { get; private set; }
        public UnitMember Leader { get; private set; }
        public RivalPvpEventStatus RivalInfo { get; private set; }
    }
}
