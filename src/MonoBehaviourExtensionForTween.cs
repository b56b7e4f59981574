/*
 * Extension methods that let any MonoBehaviour start, or hide, every Tween on itself and on its
 * active children with a single call.
 */
using UnityEngine;
public static class MonoBehaviourExtensionForTween{

	/// <summary>
	/// 子のTweenコンポーネントのTweenスタート
	/// </summary>
	public static void StartChildTween(this MonoBehaviour self){
		self.GetComponentsInChildren<Tween>().ForEach(t=>t.StartTween());
	}
	/// <summary>
	/// 子のTweenコンポーネントのステータスを"Hide"にする
	/// </summary>
	public static void HideChildTween(this MonoBehaviour self){
		self.GetComponentsInChildren<Tween>().ForEach(t=>t.Hide());
	}
}
