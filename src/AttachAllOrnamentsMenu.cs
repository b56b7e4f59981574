/*
 * Builds an ornament assignment for several characters at once and sends it to the server in one
 * request. Awake wires the attack and HP buttons, each with its own main and tie-break sort key.
 * SetData must run before any tap, because the tap handler reads charSlots and targetCharacterIds.
 * Each character in turn takes the best ornaments from a shared pool, limited to its slot count.
 * connectAttachAll posts the result and, on success, rebuilds local ornament state, raises
 * OnAttachAll and hides the menu.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;
using Donuts.Network;

#pragma warning disable 0649

/// <summary>アクセサリー一括装着メニュー</summary>
public class AttachAllOrnamentsMenu : MenuBase
{
	[SerializeField]
	private Button atk;

	[SerializeField]
	private Button hp;

	/// <summary>ステータスごとのスロット数</summary>
	private Dictionary<long, long> charSlots;

	/// <summary>一括装着するキャラIDたち</summary>
	private long[] targetCharacterIds;

	/// <summary>一括装着処理が終わったときに発生</summary>
	public event System.Action<NetworkModel.UserOrnament[]> OnAttachAll;

	/// <summary>初期化</summary>
	private void Awake()
	{
		// The attack button ranks by attack effect and breaks ties by HP; the HP button below
		// reverses the two keys.
		setButton(atk,
			(m, id) => m.GetEffectAtk(id),
			(m, id) => m.GetEffectHp(id)
		);

		setButton(hp,
			(m, id) => m.GetEffectHp(id),
			(m, id) => m.GetEffectAtk(id)
		);
	}

	/// <summary>レベル情報をセットする</summary>
	/// <param name="charSlots">各キャラに関する使用可能スロット数</param>
	public void SetData(Dictionary<long, long> charSlots)
	{
		this.charSlots = charSlots;
		// By default every character key in charSlots becomes a target; UpdateTargets can replace
		// this array later.
		targetCharacterIds = charSlots.Select(d => d.Key).ToArray();
	}

	/// <summary>アクセサリーを装着するターゲットキャラを修正</summary>
	/// <param name="characterIds">変更後キャラID配列</param>
	public void UpdateTargets(long[] characterIds)
	{
		targetCharacterIds = characterIds;
	}

	/// <summary>一括装着ボタンのセットアップ</summary>
	/// <param name="button">一括装着ボタン</param>
	/// <param name="mainComparer">メインソート用関数</param>
	/// <param name="subComparer">サブソート用関数</param>
	private void setButton(Button button,
		System.Func<IngOrnamentMaster, int, int> mainComparer, 
		System.Func<IngOrnamentMaster, int, int> subComparer)
	{
		button.AddTapSE();

		button.onClick.AddListener(() => {
			// The pool starts with ornaments whose characterId is 0; if there are none, the menu
			// closes without sending a request.
			var source = Player.Instance.UserOrnamentList.Where(o => o.characterId == 0L).ToList();
			if (source.Count == 0) {
				Hide();
				return;
			}

			if (targetCharacterIds.Length <= 0) {
				SimplePopup.OkMessageWindow(MessageID.NoCharacterAttachableOrnament, Hide);
				return;
			}

			var dict = new Dictionary<long, string>();
			foreach (var id in targetCharacterIds) {
				// First throws if an id has no entry in charSlots, so UpdateTargets may only pass
				// ids from the dictionary given to SetData.
				var targetCharacterSlot = charSlots.First(c => c.Key == id);
				var targetOrnaments = Player.Instance.UserOrnamentList.Where(o => o.characterId == targetCharacterSlot.Key).ToArray();
				// The character's current ornaments join the pool, so they compete with free ones
				// and may pass to a later character if they lose.
				source.AddRange(targetOrnaments);

				// Sorting uses this character's id; ornamentId and then userOrnamentId settle any
				// remaining ties, so the order is fixed.
				source = source.OrderByDescending(o => mainComparer(o.Master, (int)id))
					.ThenByDescending(o => subComparer(o.Master, (int)id))
					.ThenByDescending(o => o.ornamentId)
					.ThenByDescending(o => o.userOrnamentId).ToList();

				// For example, with 3 slots and a pool of 5, the top 3 go to this character and
				// the other 2 stay for the next id.
				var attachOrnaments = source.Take((int)targetCharacterSlot.Value).ToArray();
				source = source
					.Where(o => attachOrnaments.Contains(o) == false)
					.ToList();

				// A character that gets no ornaments is left out of the request.
				if (attachOrnaments.Length > 0) {
					var str = attachOrnaments.Select(o => o.userOrnamentId.ToString()).Join(",");
					dict.Add(targetCharacterSlot.Key, str);
				}
			}

			connectAttachAll(dict);
		});
	}

	/// <summary>一括装着処理を実行</summary>
	/// <param name="dict">一括装着オブジェクト</param>
	private void connectAttachAll(Dictionary<long, string> dict)
	{
		// Sent as "c": a map from character id to a comma-joined list of userOrnamentIds.
		var request = ApiClient.Instance.MakeRequest<NetworkModel.ResIngCharacterOrnamentSetbundle>(
			new DictParam<long, string>("c", dict)
		);

		request.OnSuccess += res => {
			// Every ornament is detached locally first, and then the server's list is applied as
			// the new state.
			Player.Instance.DetachOrnaments(
				Player.Instance.UserOrnamentList.Select(c => c.userOrnamentId).ToArray()
			);
			Player.Instance.UpdateOrnaments(res.userOrnamentList);

			if (OnAttachAll != null) {
				OnAttachAll(res.userOrnamentList);
			}

			Hide();
		};

		StartCoroutine(request.Connect());
	}
}
