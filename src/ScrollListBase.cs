/*
 * Scrolls a long list using a small pool of reused nodes. InitiateParams creates or reuses
 * instantateNodeCount nodes, places the content at a starting item and can slide the visible nodes
 * in. SetScroll then recycles nodes from one end to the other as the content moves, rebinding each
 * one through OnUpdateNode. currentNodeNo, diffPreFramePosition and nodeList are the state shared
 * between these steps. movePickup keeps the pickup cursor on a visible item, and OnPickup scrolls
 * until a picked node is fully inside the mask. SetParams and SetNewData swap data without
 * rebuilding the pool, but they rely on InitiateParams having set ScrollRect and the stopwatch.
 */
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// リスト表示するスクロールリスト
/// </summary>
public class ScrollListBase<T> : UIBehaviour where T : IListData
{
	private const float AnimationDelay = 0.2f;
	private const float AnimationTime = 0.4f;
	private const float ScrollBarFadeTime = 0.4f;

	/// <summary>
	/// Value is in milliseconds. OnPickup scrolls to a picked node only when more than this has
	/// passed since the stopwatch was last restarted, unless the move is forced.
	/// </summary>
	private const long CanPickupMoveTime = 10L;

	// sp通りのピンクを定義
	private readonly Color32 ScrollBarPinkColor = new Color32(248, 142, 246, 255);

	//----------------------------------------------------
	//インスペクタにて表示
	//----------------------------------------------------
	[SerializeField]
	[Header("生成するノードインスタンス")]
	RectTransform nodeBase;

	[SerializeField]
	private bool pickupOnStart = true;

	/// <summary>
	/// 表示時にノードのアニメーションをするか
	/// </summary>
	[SerializeField]
	private bool hasAnimation = true;

	/// <summary>
	/// 生成するノードインスタンス数
	/// </summary>
	[SerializeField]
	[Range(0, 30)]
	[Header("ノードのインスタンス数")]
	protected int instantateNodeCount = 9;

	/// <summary>
	/// 全てのデータ数
	/// </summary>
	private int maxData;

	//----------------------------------------------------
	//変数
	//----------------------------------------------------
	/// <summary>
	/// 表示用リスト
	/// </summary>
	protected List<T> listData = new List<T>();
	/// <summary>
	/// Holds the pooled nodes in on-screen order. SetScroll rotates this list, while nodeInstances
	/// keeps creation order.
	/// </summary>
	private List<RectTransform> nodeList = new List<RectTransform>();
	protected List<ListNode> nodeInstances = new List<ListNode>();

	/// <summary>
	/// 前フレーム時の移動量。移動量が注ぎ込みサイズの移動量を越えるとノードの更新をずらす
	/// </summary>
	protected float diffPreFramePosition;

	/// <summary>
	/// A value of -1 marks the size as not yet read from nodeBase; NodeScale fills it in on first
	/// use.
	/// </summary>
	private float nodeScale = -1f;

	/// <summary>
	/// 最終更新が行われたindex
	/// </summary>
	protected int currentNodeNo;

	/// <summary>
	/// 自身の0地点
	/// </summary>
	private Vector3 originalPosition;

	/// <summary>
	/// スクロールが作られる範囲
	/// </summary>
	private Vector2 maskSize;

	/// <summary>
	/// True while moveTo's easing runs. SetScroll skips movePickup during that time, and
	/// waitScrollDisable waits for the flag to clear.
	/// </summary>
	private bool isMoving;

	/// <summary>
	/// スクロール可能かどうか
	/// </summary>
	private bool canScroll;

	/// <summary>
	/// スクロールバー表示
	/// </summary>
	private Scrollbar scrollbar;

	private Image scrollHandle;

	/// <summary>
	/// 経過時間監視
	/// </summary>
	private Stopwatch stopWatch;

	/// <summary>
	/// アニメーションの終了カウント
	/// </summary>
	private int animCnt;

	/// <summary>
	/// スクロールバーのアルファ値を保存
	/// </summary>
	private float scrollBarAlpha;

	/// <summary>
	/// ノードのアニメーション
	/// </summary>
	private System.Action nodeAnimation;

	/// <summary>
	/// 上のパディング
	/// </summary>
	protected float paddingTop;

	/// <summary>
	/// コールバックメソッド
	/// </summary>
	public event System.Action OnAnimationFinished;

	/// <summary>
	/// 表示時にアニメーションするかどうか
	/// </summary>
	public bool HasAnimation
	{
		get { return this.hasAnimation; }
		set { this.hasAnimation = value; }
	}

	/// <summary>
	/// データ数取得
	/// </summary>
	protected int MaxData
	{
		get { return this.maxData; }
	}

	public ListScrollRect ScrollRect
	{
		get;
		private set;
	}

	protected RectTransform RectTrans
	{
		get
		{
			if (this.rectTransform == null)
			{
				this.rectTransform = GetComponent<RectTransform>();
			}
			return this.rectTransform;
		}
	}

	private RectTransform rectTransform;

	protected float AnchoredPosition
	{
		get
		{
			// Vertical y is negated so that both axes decrease as the list advances. A vertical
			// list scrolled down by 250 gives -250, and a horizontal list moved left by 250 has x
			// -250.
			return this.ScrollRect.vertical ? -this.RectTrans.anchoredPosition.y : this.RectTrans.anchoredPosition.x;
		}
	}

	public float NodeScale
	{
		get
		{
			// Returns the node length along the scroll axis, cached after the first read.
			// ScrollRect must already be set, so this only works after initialize.
			if (this.nodeScale == -1f && this.nodeBase != null)
			{
				this.nodeScale = this.ScrollRect.vertical ? this.nodeBase.sizeDelta.y : this.nodeBase.sizeDelta.x;
			}
			return this.nodeScale;
		}
	}

	/// <summary>
	/// ピックアップ対象のインデックス保持
	/// </summary>
	public int PickupNodeIndex
	{
		get; private set;
	}

	public Vector2 MaskSize
	{
		get { return this.maskSize; }
	}

	/// <summary>
	/// Runs once, from the first InitiateParams. This object becomes the ScrollRect content, and
	/// its starting anchored position becomes the origin used by setInitialPosition. The mask size
	/// comes from the nearest parent Mask, or else from the direct parent.
	/// </summary>
	private void initialize()
	{
		this.ScrollRect = GetComponentInParent<ListScrollRect>();
		this.ScrollRect.content = this.RectTrans;
		this.originalPosition = this.RectTrans.anchoredPosition;

		// The template stays hidden, and only its clones are shown.
		this.nodeBase.gameObject.SetActive(false);
		this.stopWatch = new Stopwatch();

		// Maskコンポーネントがついているオブジェクトからスクロール範囲を取得
		var tmpMask = GetComponentInParent<Mask>();
		var maskTrans = tmpMask == null ? this.transform.parent : tmpMask.transform;
		this.maskSize = maskTrans.GetComponent<RectTransform>().sizeDelta;

		this.scrollbar = this.ScrollRect.vertical ? this.ScrollRect.verticalScrollbar : this.ScrollRect.horizontalScrollbar;
		if (this.scrollbar != null) {
			this.scrollHandle = this.scrollbar.handleRect.GetComponent<Image>();
		}
	}

	/// <summary>
	/// ListNode情報設定, 生成, ノードのセットアップまで行う
	/// </summary>
	public void InitiateParams(List<T> data, System.Action callback = null, bool animationFlg = true, int pickupId = 0)
	{
		//iTween停止
		var tweens = GetComponentsInChildren<iTween>(true);
		// Stops slide-in tweens left over from an earlier call before the nodes are repositioned.
		foreach (var ween in tweens) {
			iTween.Stop(ween.gameObject);
		}

		if (this.ScrollRect == null)
		{
			this.initialize();
		}

		// 違うリスト間で移動してきた時のスクロールバー非表示のリセット
		if (this.scrollbar != null)
		{
			// Stops any scroll bar fade still running from an earlier list so that it cannot show
			// the handle again.
			StopAllCoroutines();

			// 消しておく
			this.scrollHandle.canvasRenderer.SetAlpha(0f);
			this.scrollBarAlpha = this.scrollHandle.canvasRenderer.GetAlpha();
			this.scrollHandle.gameObject.SetActive(false);
		}

		// スクロールできるかを先にチェック
		this.canScroll = this.checkCanScroll(data);

		// 切り替え時に一番上からスタートするように
		this.PickupNodeIndex = this.canScroll ? 0 : pickupId;
		this.currentNodeNo = this.canScroll ? pickupId : 0;

		// 表示時にアニメーション設定
		this.hasAnimation = animationFlg;

		// The recycle offset is set to match the start node, so SetScroll sees no pending shift at
		// that position.
		this.diffPreFramePosition = -(this.currentNodeNo * this.NodeScale);
		// The scroll check is skipped here because enabling or disabling scroll is decided below,
		// once the animations are set up.
		this.SetParams(data, true);

		// ノードアニメーションをセット
		nodeAnimation = null;

		// ノードの位置初期化
		nodeList.Clear();
		setInitialPosition(this.currentNodeNo);
		// 途中のノードから開始した場合後ろのノードをいくつか更新して終了する
		while (this.canScroll && this.AnchoredPosition - this.diffPreFramePosition > 0)
		{
			this.diffPreFramePosition += this.NodeScale;
			--this.currentNodeNo;

			this.PickupNodeIndex += 1;
		}
		// Dragging stays off while nodes are placed and animated; enableScroll turns it back on.
		this.ScrollRect.enabled = false;

		// ノードのアニメーションを追加するカウント設定
		this.animCnt = 0;

		// ノードの生成と更新
		for (var i = 0; i < instantateNodeCount; ++i)
		{
			RectTransform node = null;

			// もしノードのインスタンスがノードの配置数と現在のカウントが一致したら新規にインスタンス化
			if (this.nodeInstances.Count == i)
			{
				node = Instantiate(this.nodeBase) as RectTransform;
				node.SetParent(this.transform, false);
				node.name = i.ToString();
				this.nodeInstances.Add(node.GetComponent<ListNode>());
			}
			else
			{
				node = nodeInstances[i].gameObject.GetComponent<RectTransform>();
			}

			this.nodeList.Add(node);

			// mask外に設置する場合はアニメーションをさせない
			var pos2 = hasAnimation
				&& this.ScrollRect.vertical
				&& this.RectTrans.anchoredPosition.y <= NodeScale * (i + currentNodeNo)
				&& this.RectTrans.anchoredPosition.y + maskSize.y > NodeScale * (i + currentNodeNo)
				&& data.Count > i;

			node.anchoredPosition = this.ScrollRect.vertical ? new Vector2(pos2 ? maskSize.x : 0f, -(this.NodeScale * (i + this.currentNodeNo))) : new Vector2(this.NodeScale * (i + this.currentNodeNo), 0f);

			// ノードの更新
			this.OnUpdateNode(i + this.currentNodeNo, node.gameObject);

			// ノードが表示される時だけアニメーションを入れる
			if (node.gameObject.activeSelf)
			{
				// 画面外から入ってくるアニメ追加
				if (pos2)
				{
					// animCnt counts only the animated nodes, so their delays run 0, 0.2, 0.4 s
					// with no gaps.
					this.nodeAnimation += this.getAnimation(node, animCnt++);
				}
			}

		}

		// スクロールできるかどうかでスクロール表示を入れる
		if (this.canScroll) {
			if (this.hasAnimation) {
				// The scroll bar and dragging return only after the last slide-in ends.
				this.waitAnimation(this.enableScroll);
			} else {
				this.enableScroll();
			}
		} else {
			if (this.hasAnimation) this.waitAnimation();
			this.disableScroll();
		}

		// ここで呼び出しておかないとfirstFocus持ちのボタンのアニメーションなど再生されてしまう
		if (this.pickupOnStart && data.Count != 0)
		{
			this.nodeInstances[this.PickupNodeIndex].Pickup();
		}

		// Restarts the timing that OnPickup uses to decide whether a pickup may scroll the list.
		this.stopWatch.Reset();
		this.stopWatch.Start();
		this.startAnimation(this.nodeAnimation);

		if (callback != null)
			callback();
	}

	private void waitAnimation(System.Action onFinish = null) {
		// スクロール禁止時間をアニメーション時間に合わせる
		float waitTime = this.ScrollRect.vertical ? (animCnt - 1) * ScrollListBase<T>.AnimationDelay + ScrollListBase<T>.AnimationTime : 0.0f;
		// This is appended to nodeAnimation, so the wait starts only when the node animation
		// itself starts, which is after any parent popup has finished opening.
		nodeAnimation += () => {
			StartCoroutine(GameUtility.WaitSeconds(() => {
				if (onFinish != null) onFinish();
				if (this.OnAnimationFinished != null)
					this.OnAnimationFinished();
			}, waitTime));
		};
	}

	/// <summary>
	/// 切り替え先リストに応じて初期位置を設定
	/// </summary>
	private void setInitialPosition(int pickupId)
	{
		// pickupId is the first item to show. The content offset is clamped between the top and
		// the last full page, and a list that fits is pinned to the top.
		pickupId = Mathf.Clamp(pickupId, 0, this.listData.Count);

		var posX = this.originalPosition.x;
		var x = posX;
		var posY = this.originalPosition.y;
		var y = posY;
		if (this.ScrollRect.vertical)
		{
			posY += (float)(this.NodeScale * pickupId);
			// This is the largest vertical offset that keeps the mask filled: 10 items of 100 in a
			// 500 mask give 500.
			y = this.canScroll ? this.NodeScale * (float)this.maxData - this.maskSize.y : 0f;
		}
		else
		{
			posX -= (float)(this.NodeScale * pickupId);
			x = this.canScroll ? this.NodeScale * (float)this.maxData - this.maskSize.x : 0f;
		}
		var posX1 = this.ScrollRect.vertical ? Mathf.Clamp(posX, 0f, x) : Mathf.Clamp(posX, -x, 0f);
		// paddingTop is added after clamping, so it shifts every position, including the top.
		var posY1 = Mathf.Clamp(posY, 0f, y) + this.paddingTop;
		RectTrans.anchoredPosition = new Vector2(posX1, posY1);
	}

	private System.Action getAnimation(RectTransform node, int index)
	{
		return () =>
		{
			// The move is relative, so each node ends maskSize.x to the left of where it started.
			iTween.MoveAdd(node.gameObject, iTween.Hash(
				"x", -maskSize.x,
				"delay", (float)((float)index * ScrollListBase<T>.AnimationDelay),
				"time", ScrollListBase<T>.AnimationTime,
				"easeType", iTween.EaseType.easeOutQuad
			));
		};
	}

	/// <summary>
	/// アニメーション用コールバック
	/// ScrollListはPopupのTweenが終了した時に開始されます
	/// </summary>
	private void startAnimation(System.Action animation)
	{
		if (animation != null)
		{
			// Inside a popup, the animation waits for the popup's open tween. If that tween has
			// already finished, or there is no Tween parent, the animation runs now.
			var tween = this.GetComponentInParent<Tween>();

			// 親オブジェクトがポップアップだったらOpen演出終了後に呼ばれるようにする
			if (tween != null)
			{
				if (tween.DidFinish)
				{
					animation();
				}
				else
				{
					tween.OnFinish += animation;
				}
			}
			else
			{
				animation();
			}
		}
	}

	/// <summary>
	/// スクロール開始
	/// </summary>
	private void enableScroll()
	{
		this.ScrollRect.enabled = true;

		// スクロールバー有効
		if (this.scrollbar != null)
		{
			StopAllCoroutines();
			scrollHandle.gameObject.SetActive(true);
			// The fade starts from the saved alpha, so a handle that is already partly visible
			// does not jump.
			var cfc = new CanvasRendererFadeConfig(this.scrollBarAlpha, 1, ScrollListBase<T>.ScrollBarFadeTime, this);
			this.scrollHandle.canvasRenderer.FadeAlpha(cfc);
		}
	}

	/// <summary>
	/// スクロール禁止
	/// </summary>
	private void disableScroll(float duration = 0f)
	{
		this.ScrollRect.enabled = false;

		// スクロールバー無効
		if (this.scrollbar != null)
		{
			StopAllCoroutines();
			// The handle is deactivated only once the fade-out completes; a duration of 0 hides it
			// at once.
			var cfc = new CanvasRendererFadeConfig(this.scrollBarAlpha, 0, duration, this, () =>
			{
				// スクロールさせないので非表示にしとく
				this.scrollHandle.gameObject.SetActive(false);
			});
			this.scrollHandle.canvasRenderer.FadeAlpha(cfc);
		}
	}

	/// <summary>
	/// リストがスクロールできるか
	/// </summary>
	private bool checkCanScroll(List<T> data)
	{
		// The vertical case compares against the mask height, and the horizontal case against the
		// ScrollRect's own width. Example: 5 items of 100 in a 500 mask do not scroll, but 6 do.
		return this.ScrollRect.vertical
			? this.maskSize.y < this.NodeScale * data.Count
			: this.ScrollRect.GetComponent<RectTransform>().sizeDelta.x < this.NodeScale * (float)data.Count;
	}

	public void SetScroll()
	{
		// Scroll UP
		// 移動位置が大きいので先にすすめる
		while (this.AnchoredPosition - this.diffPreFramePosition < -this.NodeScale)
		{
			this.diffPreFramePosition -= this.NodeScale;
			var node = this.nodeList[0];
			this.nodeList.RemoveAt(0);
			this.nodeList.Add(node);
			var pos = this.NodeScale * instantateNodeCount + this.NodeScale * currentNodeNo;
			node.anchoredPosition = this.ScrollRect.vertical ? new Vector2(0f, -pos) : new Vector2(pos, 0f);
			this.OnUpdateNode(instantateNodeCount + this.currentNodeNo, node.gameObject);
			this.currentNodeNo++;
		}

		// Scroll DOWN
		// UPと同様
		while (this.AnchoredPosition - this.diffPreFramePosition > 0)
		{
			this.diffPreFramePosition += this.NodeScale;
			var lastIndex = instantateNodeCount - 1;
			var node = this.nodeList[lastIndex];
			this.nodeList.RemoveAt(lastIndex);
			this.nodeList.Insert(0, node);
			--currentNodeNo;
			var pos = this.NodeScale * currentNodeNo;
			node.anchoredPosition = this.ScrollRect.vertical ? new Vector2(0f, -pos) : new Vector2(pos, 0f);
			this.OnUpdateNode(currentNodeNo, node.gameObject);
		}

		// While moveTo is scrolling to a picked node, the cursor is left where it is.
		if (!this.isMoving)
		{
			this.movePickup();
		}
	}

	/// <summary>
	/// Pickupを移動
	/// 画面外の場合は移動
	/// </summary>
	private void movePickup()
	{
		// nullチェック
		if (this.listData.FirstOrDefault(d => d.IsPickuped) == null)
		{
			return;
		}

		// Converts the visible window into the first and last fully visible item numbers and
		// clamps the cursor between them. Example: node 100, mask 500, scrolled 230. The range is
		// 230 to 630, giving items 2 to 6, so a cursor on item 0 moves to item 2.
		var range = this.getRange();
		var newPickupRange1 = Mathf.RoundToInt(range.x / this.NodeScale);
		var newPickupRange2 = Mathf.RoundToInt(range.y / this.NodeScale);
		var newPickup = Mathf.Clamp(this.PickupNodeIndex, newPickupRange1, newPickupRange2);
		// Restarting here stops an OnPickup that arrives right after this automatic move from
		// scrolling the list.
		this.stopWatch.Reset();
		this.stopWatch.Start();

		// 切り替わるときだけ選択済みにする
		if (this.PickupNodeIndex != newPickup)
		{
			SoundManager.Instance.PlaySE(SE.SelectCursor);
			// ピックアップ
			this.nodeInstances.Find(n => n.DataId == newPickup).Pickup();
			this.PickupNodeIndex = newPickup;
		}
	}

	/// <summary>
	/// ノードのピックアップ設定と、リスト移動
	/// チェックを通った時だけ実行され、指定位置が画面外だと移動する
	/// </summary>
	public void OnPickup(ListNode node, bool forceMove = false)
	{
		// SetParams resets the stopwatch, and InitiateParams and movePickup restart it. A pickup
		// within 10 ms of a restart, or while the watch is reset and stopped, only records the
		// index unless forceMove is set. Stopping the watch here freezes the reading until the
		// next restart.
		this.PickupNodeIndex = node.DataId;
		this.stopWatch.Stop();

		if (this.stopWatch.ElapsedMilliseconds > CanPickupMoveTime || forceMove)
		{
			// MaskSizeと座標の位置で比較
			// 10ms以内に操作が行われない場合は移動
			var range = this.getRange();
			var pos = node.GetComponent<RectTransform>().anchoredPosition;
			var posY = this.ScrollRect.vertical ? -pos.y : pos.x;
			// delta2 is how far the node lies outside the window. With a range of 230 to 630, a
			// node at 700 gives 70, and moving the content by 70 leaves the node in the last full
			// slot; a node at 180 gives -50.
			float delta2 = 0; // 移動させる距離

			if (posY < range.x)
			{
				delta2 = posY - range.x;
			}
			else if (posY > range.y)
			{
				delta2 = posY - range.y;
			}

			if (delta2 != 0)
			{
				// 位置が画面外なので指定の場所までMovePositionで移動
				this.ScrollRect.StopAllCoroutines();
				this.ScrollRect.velocity = Vector2.zero;
				StartCoroutine(this.moveTo(this.ScrollRect.vertical ? new Vector2(0f, delta2) : new Vector2(-delta2, 0f)));
			}
		}
	}

	/// <summary>
	/// This method contains no yield, so its body runs when called and sets isMoving before the
	/// coroutine starts. The returned easing enumerator lerps the content over AnimationTime and
	/// clears isMoving in its completion callback.
	/// </summary>
	private IEnumerator moveTo(Vector2 delta)
	{
		var from = this.RectTrans.anchoredPosition;
		var to = from + delta;
		this.isMoving = true;

		return GameUtility.Easing(ScrollListBase<T>.AnimationTime, val =>
		{
			this.RectTrans.anchoredPosition = Vector2.Lerp(from, to, val);
		}, () =>
		{
			this.isMoving = false;
		});
	}

	/// <summary>
	/// ピックアップ範囲を取得
	/// </summary>
	private Vector2 getRange()
	{
		// Returns the offsets along the axis where a node is fully visible: from the current
		// scroll offset to one node short of the mask's far edge.
		return new Vector2(-this.AnchoredPosition, -this.AnchoredPosition + (this.ScrollRect.vertical ? this.maskSize.y : this.maskSize.x) - this.NodeScale);
	}

	public void SetParams(List<T> data, bool isIgnoreScrollCheck = false)
	{
		// Reset also stops the watch, so OnPickup will not scroll until InitiateParams or
		// movePickup restarts it.
		this.stopWatch.Reset();

		this.maxData = data.Count;

		this.listData = data;
		setViewSize();

		if (!isIgnoreScrollCheck)
		{
			this.checkScrollRect();
		}
	}

	protected virtual void setViewSize()
	{
		// マックスサイズを決め直す
		var temp = this.RectTrans.sizeDelta;
		if (this.ScrollRect.vertical)
		{
			// The content length covers every item: 10 items of 100 give 1000.
			temp.y = this.NodeScale * this.MaxData; // 自分での制御に変える
		}
		else
		{
			temp.x = this.NodeScale * this.MaxData; // 自分での制御に変える
		}
		this.RectTrans.sizeDelta = temp;
	}

	/// <summary>
	/// ScrollRectをチェックして状態を更新
	/// </summary>
	protected void checkScrollRect()
	{
		// スクロールできるかを先にチェック
		this.canScroll = this.checkCanScroll(this.listData);

		// アルファ値復元
		if (this.scrollbar != null)
		{
			// Saves the current handle alpha so the next fade starts from it.
			this.scrollBarAlpha = this.scrollHandle.canvasRenderer.GetAlpha();
		}

		if (this.canScroll)
		{
			this.enableScroll();
		}
		else
		{
			// A list that no longer scrolls has its cursor forced to item 0 and is moved back to
			// it. The scroll bar fades out only after that move ends.
			var node = this.nodeInstances.FirstOrDefault(n => n.DataId == 0);
			if (node != null)
				OnPickup(node, true);
			StartCoroutine(waitScrollDisable());
		}
	}

	/// <summary>
	/// ノードの移動を待ってからスクロール禁止する
	/// </summary>
	private IEnumerator waitScrollDisable()
	{
		while (this.isMoving)
		{
			yield return null;
		}

		this.disableScroll(ScrollListBase<T>.ScrollBarFadeTime);
	}

	/// <summary>
	/// ノードを更新
	/// nodeCount:更新する割当データ番号
	/// obj:更新したいゲームオブジェクト
	/// </summary>
	public virtual void OnUpdateNode(int nodeCount, GameObject obj)
	{
		// The object is activated first because GetComponentInChildren skips inactive objects by
		// default. Slots outside 0 to maxData - 1 keep their DataId but are hidden again.
		obj.SetActive(true);
		var node = obj.GetComponentInChildren<ListNode>();

		node.DataId = nodeCount;

		if (nodeCount < 0 || nodeCount >= this.maxData)
		{
			obj.SetActive(false);
		}
		else
		{
			node.ChangeData(nodeCount, this.listData[nodeCount]);
		}
	}

	/// <summary>
	/// 全てのノードを更新する
	/// </summary>
	public void UpdateAllNode()
	{
		if (this.nodeInstances != null)
		{
			this.nodeInstances.ForEach(n => n.UpdateData());
		}
	}

	/// <summary>
	/// リストを入れ替える
	/// </summary>
	/// <param name="data">リスト</param>
	public void SetNewData(List<T> data)
	{
		// 二回目以降の表示の時
		this.SetParams(data);
		// Each pooled node keeps its current DataId, so the scroll position is preserved and only
		// the bound data changes. Slots past the new count are hidden.
		this.nodeInstances.ForEach(n =>
		{
			if (n.DataId >= 0 && n.DataId < data.Count) {
				n.gameObject.SetActive(true);
				n.ChangeData(n.DataId, data[n.DataId]);
			} else {
				n.gameObject.SetActive(false);
			}
		});
	}

	/// <summary>
	/// スクロールバーをピンクにする
	/// </summary>
	public void ToPink()
	{
		this.scrollHandle.color = this.ScrollBarPinkColor;
	}

	private void OnDisable()
	{
		// If a move is cut short when the object is disabled, its completion callback may never
		// run. Clearing the flag here stops movePickup and waitScrollDisable from staying blocked.
		this.isMoving = false;
	}

	public void UpdateMaskSize(Vector2 size) {
		// Replaces the size read in initialize; later scroll checks, ranges and slide-in offsets
		// use this value.
		this.maskSize = size;
	}
}
