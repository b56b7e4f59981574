/*
 * Holds tab data for one character: the non-deleted scenarios where that character is main, the
 * ones where they appear only as sub, and the face icon path.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class EpisodeSearchMenuData : TabListMenuData
{
	/// <summary>
	/// Except is a set operation, so it also removes duplicate entries within the sub list, using
	/// ScenarioMaster's equality.
	/// </summary>
	public EpisodeSearchMenuData( int characterId )
	{
		// characterId引数をプロパティにセット
		CharacterId = characterId;

		// キャラID引数でシナリオマスタ（ロード済み）を絞り込んでリストに格納
		// 引数で指定したキャラクターがメインキャラクターであり
		// かつ削除されてないシナリオ
		MainEpisodeMasters = MasterBase<ScenarioMaster>.Load()
			.Where( m => m.MainCharacterIds.Contains( characterId ) && m.DeleteFlg == 0 ).ToList();

		// 引数で指定したキャラクターがサブキャラクターであり
		// かつ削除されてないシナリオ
		// 抽出した結果からメインエピソードマスタを除く
		SubEpisodeMasters = MasterBase<ScenarioMaster>.Load()
			.Where( m => m.SubCharacterIds.Contains( characterId ) && m.DeleteFlg == 0 )
			.Except(MainEpisodeMasters).ToList();
	}

	// メニューの絵のパス
	public override string MenuPath{
		get{
			// D3 pads to three digits, so CharacterId 7 gives ing_character_007_face.png. An id of
			// 1234 keeps all four digits.
			return string.Format( "ing_character_{0:D3}_face.png", CharacterId );
		}
	}

	// キャラクターID
	public int CharacterId { get; private set; }

	// メインエピソードのマスタ
	public List<ScenarioMaster> MainEpisodeMasters { get; private set; }

	// サブエピソードのマスタ
	public List<ScenarioMaster> SubEpisodeMasters { get; private set; }
}
