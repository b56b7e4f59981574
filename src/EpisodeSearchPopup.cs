/*
 * Shows character icons sorted into segment tabs; each icon loads the Episode scene for its
 * character. Initialize must run first to wire each toggle to its label, its content panel and the
 * scroll view. Show builds the icons once, queues their setup on a shared TaskQueue and reveals
 * the popup from a final queued task while input is blocked.
 */
using System.Linq;
using Donuts.Common;
using UnityEngine;
using UnityEngine.UI;

public class EpisodeSearchPopup : MenuBase
{
	[SerializeField]
	private EpisodeCharacterIcon iconBase;

	[SerializeField]
	private Toggle[] toggles;

	[SerializeField]
	private GameObject[] toggleLabels;

	[SerializeField]
	private RectTransform[] toggleContents;

	[SerializeField]
	private ScrollRect scrollRect;

	#region Public methods

	public void Initialize()
	{
		// セグメントのトグルリスナーを登録 //
		foreach (var segment in GameUtility.GetEnumValues<IngCharacterSelectFilter.Segment>())
		{
			// Toggles, labels and contents are indexed by the segment's int value, so all three
			// arrays must follow the enum order.
			var id = (int)segment;
			toggles[id].onValueChanged.AddListener(delegate(bool isOn)
			{
				toggleLabels[id].SetActive(isOn);
				toggleContents[id].gameObject.SetActive(isOn);
				// The scroll view is repointed at the toggled panel, which is also the content
				// Show checks.
				scrollRect.content = toggleContents[id];
				if (isOn) SoundManager.Instance.PlaySE(SE.ButtonTap);
			});
		}
	}

	/// <summary>
	/// 表示の際はインスタンスを生成する
	/// </summary>
	public override void Show()
	{
		// 開いた場合はすでに生成済み //
		if (scrollRect.content.childCount > 0)
		{
			base.Show();
		}
		else
		{
			InputBlocker.Instance.Block();
			SingletonMonoBehaviour<ConnectingManager>.Instance.Activate();
			var queue = new TaskQueue();
			
			// 担当アイドルマスタ取得 //
			MasterBase<CharacterMaster>.Load().OrderBy(m => m.EpisodeSortId).ForEach(delegate(CharacterMaster m)
			{
				// インスタンス作成、ボタン内容設定 //
				var icon = UnityEngine.Object.Instantiate(iconBase);
				// The icon receives the shared queue, so the final task below, enqueued after
				// every icon, is the one that shows the popup.
				icon.Initialize(queue, m.CharacterId, false, delegate
				{
					var param = new EpisodeLoadParameter(m.CharacterId);
					SingletonMonoBehaviour<SceneManager>.Instance.LoadScene(Scene.Episode, param);
				});

				// Placed under the panel whose index is the character's SegmentId.
				icon.transform.SetParent(toggleContents[m.SegmentId]);
			});

			// 終了処理 //
			queue.Enqueue(delegate
			{
				base.Show();
				InputBlocker.Instance.Release();
				SingletonMonoBehaviour<ConnectingManager>.Instance.Deactivate();
			});
			queue.Start();
		}
	}

	#endregion
}
