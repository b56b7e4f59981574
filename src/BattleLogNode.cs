/*
 * Shows one BattleLogListData in a recycled list row. ChangeData copies the record's face texture,
 * win or lose sprite, name, date and remarks into the serialized UI fields, then hands the data to
 * the base class. The detail button opens the player info scene for the user of the record
 * currently bound.
 */
using Donuts.Common;
using UnityEngine;
using UnityEngine.UI;

public class BattleLogNode : ListNodeBase<BattleLogListData, BattleLogListManager, BattleLogScrollList>
{
	public enum Type
	{
		Attacker = 1,
		Defender = 2,
	}

	/// <summary>
	/// フェイス
	/// </summary>
	[SerializeField]
	private RawImage faceImage;

	/// <summary>
	/// 勝敗
	/// </summary>
	[SerializeField]
	private Image resultImage;

	/// <summary>
	/// 名前
	/// </summary>
	[SerializeField]
	private Text userName;

	/// <summary>
	/// 年月日
	/// </summary>
	[SerializeField]
	private Text battleDate;

	/// <summary>
	/// 備考
	/// </summary>
	[SerializeField]
	private Text remarks;

	/// <summary>
	/// 詳細
	/// </summary>
	[SerializeField]
	private CanvasButton detailButton;

	[SerializeField]
	private Sprite winImage;

	[SerializeField]
	private Sprite loseImage;

	/// <summary>
	/// ボタンの色などの初期化を行う
	/// </summary>
	void Start()
	{
		this.detailButton.SetType(MessageID.ButtonLabelDetail);
        // The handler is subscribed once here rather than in ChangeData, so rebinding a row to new
        // data adds no extra handlers. It reads Data when tapped, so it always uses the row's
        // current record.
        this.detailButton.ButtonTapped += this.detailButtonCallback;
	}

	public override void ChangeData(int dataId, IListData iData)
	{
		this.Data = (BattleLogListData)iData;

		this.IsSelectable = Data.IsSelected;

		var masterCard = CardMaster.GetOrDefault(Data.History.profileCardId);
		var path = masterCard.GetCardFaceFileName();

		// The texture arrives through a callback, so the face can update after the texts below
		// have already been set.
		SingletonMonoBehaviour<ResourceManager>.Instance.LoadTexture(path, t =>
		{
			faceImage.texture = t;
		});

		resultImage.sprite = Data.DidWin ? winImage : loseImage;

		userName.text = Data.History.userName;
		battleDate.text = Data.History.battleDate;
		remarks.text = Data.Remarks;

		base.ChangeData(dataId, iData);
	}

	/// <summary>
	/// プレイヤー情報参照に遷移
	/// </summary>
	private void detailButtonCallback()
	{
		var param = new PlayerInfoLoadParameter(this.Data.History.userId);
		SingletonMonoBehaviour<SceneManager>.Instance.LoadScene(Scene.PlayerInfo, param);
	}
}
