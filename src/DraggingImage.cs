/*
 * Shows a card image that follows the pointer during a card drag and decides, on release, where
 * the card lands. BeginDrag stores the card and loads its texture. Drag moves the image to the
 * pointer. EndDrag then either swaps the card into the nearest slot in targets, rejects it, or
 * hands it back to the card list, and returns the card left over for the caller, or null.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// DraggingImage
/// ドラッグ中のイメージ
/// </summary>
public class DraggingImage : MonoBehaviour
{
	const int BigValue = 10000;
	/// <summary>
	/// Compared against squared distance, so a slot counts as near within 100 world units (100 ×
	/// 100 = 10000). The same value is also reused as the Y coordinate that moves the image away.
	/// </summary>
	const float SqrNearDist = 10000;

	[SerializeField] RawImage image;
	[SerializeField] PerforMatchUnitCard[] targets;
	[SerializeField] PerforMatchUnitManager manager;

	NetworkModel.UserCard data;
	CardListManager listManager;

	/// <summary>
	/// ドラッグ中か
	/// </summary>
	/// <value><c>true</c> if this instance is dragging; otherwise, <c>false</c>.</value>
	public bool IsDragging { get; private set; }

	/// <summary>
	/// ドラッグ開始
	/// </summary>
	/// <param name="data">Data.</param>
	public void BeginDrag(NetworkModel.UserCard data)
	{
		this.data = data;
		ResourceManager.Instance.LoadTexture(data.Master.GetCardFileName(), (tex) =>
		{
			image.texture = tex;
		}, CardMemoryCalclator.Scale);
		IsDragging = true;
	}


	/// <summary>
	/// ドラッグ
	/// </summary>
	/// <param name="screenPos">Screen position.</param>
	public void Drag(Vector2 screenPos)
	{
		transform.position = GameUtility.ConvertScreenPosToWorldPos(screenPos);
	}


	/// <summary>
	/// ドラッグ終了
	/// </summary>
	/// <param name="from">From.</param>
	/// <returns>The drag.</returns>
	public NetworkModel.UserCard EndDrag(MonoBehaviour from)
	{
		float min = float.MaxValue;
		PerforMatchUnitCard minCard = null;
		// With an empty targets array, min stays float.MaxValue and the near-slot branch is
		// skipped.
		foreach (var card in targets)
		{
			var diff = (card.transform.position - transform.position).sqrMagnitude;
			if (min > diff)
			{
				min = diff;
				minCard = card;
			}
		}

        //カードをドラッグし終わったのでドラッグ中のイメージを非表示化
        transform.SetPositionY(SqrNearDist);
		IsDragging = false;

        //一定距離以内にカードがあれば入れ替える
        if (min < SqrNearDist)
		{
            //顔画像IDで同キャラの重複をチェック
			if(targets.Any((t)=>t != minCard && t != from && t.Data != null && t.Data.Master.FacialImageId == data.Master.FacialImageId))
			{
				return data;
			}
            // Swap: the slot takes the dragged card, and its previous occupant, which may be null,
            // is returned.
            var drop = minCard.Data;
            minCard.SetCard(data);
			manager.IsChanged = true;
			return drop;
		}
	
		if (from.GetType() == typeof(CardNode))
		{
			return data;
		}

        //カードリストに戻す
        if (listManager == null)
		{
			listManager = FindObjectOfType<CardListManager>();
		}
		listManager.ChangeData(null, data);

		manager.IsChanged = true;

		return null;
	}
}
