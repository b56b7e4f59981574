/*
 * Wires one button per map type: the current map's button is disabled and marked by the cursor,
 * locked Legend or Daily buttons are disabled, and the rest load their map.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary> マップ画面への遷移ボタン </summary>
public class MapButtons : MonoBehaviour
{
	[SerializeField] Transform cursor = default;
	/// <summary>
	/// Index i is cast to MapType, so slot order must follow the enum values.
	/// </summary>
	[SerializeField] Button[] buttons = default;			// MapType分で用意

	/// <summary> 各ボタンの挙動をセットする。引数は解放済みフラグ </summary>
	public void SetData(MapType type, bool hasLegend, bool hasDaily)
	{
		var current = buttons[(int)type];
		current.interactable = false;
		cursor.SetLocalPositionY(current.transform.localPosition.y);

		for(int i = 0; i < buttons.Length; i++)
		{
			if (buttons[i] == null) continue;
			var t = (MapType)i;

			// LegendとDailyの解放状態によって色を制御
			if (t == MapType.Legend && !hasLegend ||
				t == MapType.Daily && !hasDaily)
			{
				buttons[i].transition = Selectable.Transition.ColorTint;
				buttons[i].interactable = false;
				continue;
			}

			// クリック時挙動をセット
			var param = new MapLoadParameter(t);
			buttons[i].onClick.AddListener(() => SceneManager.Instance.LoadScene(Scene.Map,param,false,true));
			buttons[i].AddTapSE();
		}
	}
}
