/*
 * Carries a dormitory id into the idol list scene, which shows that dormitory instead of the
 * affiliated list.
 */
using UnityEngine;
using MiniJSON;

#pragma warning disable 0649

/// <summary>アイドル一覧画面遷移パラメータクラス</summary>
public class IdolListLoadParameter : ISceneLoadParameter
{
	/// <summary>コンストラクタ</summary>
	/// <param name="userDormitoryId">表示する寮ID</param>
	public IdolListLoadParameter(long userDormitoryId)
	{
		UserDormitoryId = userDormitoryId;
	}

	/// <summary>表示する寮ID</summary>
	public long UserDormitoryId { get; private set; }
}
