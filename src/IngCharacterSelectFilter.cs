/*
 * Segment toggles that filter the character select list. Initialize ties each toggle to a segment
 * in enum order. Turning a toggle on locks it, re-enables the others, stores the segment in the
 * session, sets currentSegment and raises OnChange. GetFilteredDataList keeps only characters
 * whose SegmentId matches currentSegment.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Donuts;

public class IngCharacterSelectFilter : MonoBehaviour
{
	public enum Segment
	{
		Nanastar 	= 1,		// ナナスタ
		Rival 		= 2,		// ライバル
		Legend 		= 3,		// 伝説
		Others 		= 4,		// その他
	}

	[SerializeField] private Toggle[] buttons = null;
	[SerializeField] private Image[] labels = null;

	Segment currentSegment;

	public event System.Action OnChange;

	/*
	 * 全体スプリクトの Init を呼んだ際にデータ属性の初期化をする
	 */
	public void Initialize(Segment defaultSegment)
	{
		// Stays false while the default toggle is set, so the initial selection plays no tap
		// sound; the listeners read it later, by which time it is true.
		var canPlaySe = false;
		var categories = GameUtility.GetEnumValues<Segment>().ToArray();
		// buttons[i] and labels[i] pair with the i-th enum value, so toggle 0 is Nanastar; labels
		// needs at least as many entries as buttons.
		for (int i = 0; i < categories.Length; i++)
		{
			// Copied per iteration so each listener keeps its own index.
			int index = i;
			var segment = categories[i];
			buttons[i].onValueChanged.AddListener(isOn => {
				// 他のボタンは戻す
				for (int j = 0; j < buttons.Length; j++)
				{
					buttons[j].interactable = true;
					labels[j].enabled = true;
				}

				// 自分自身は外す
				buttons[index].interactable = !isOn;
				labels[index].enabled = !isOn;

				if (isOn)
				{
					Player.Instance.SetSession(SessionKey.IngCharacterSelectFilter, segment);
					if (canPlaySe)
						SoundManager.Instance.PlaySE(SE.ButtonTap, false, 0);
					currentSegment = categories[index];
					if (OnChange != null)
					{
						OnChange();
					}
				}
			});
		}

		// 1始まりだから
		buttons[(int)defaultSegment - 1].isOn = true;
        canPlaySe = true;
	}

	/// <summary>
	/// Returns a new list; with Legend selected, only characters whose SegmentId is 3 remain.
	/// </summary>
	public List<NetworkModel.IngCharacter> GetFilteredDataList(List<NetworkModel.IngCharacter> dataList)
	{
		// フィルターに該当するものだけ filtered で返す
		return dataList.Where(d => d.Master.SegmentId == (int)currentSegment).ToList();
	}
}
