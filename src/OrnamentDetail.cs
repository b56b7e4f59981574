/*
 * Shows an ornament's details in one of three modes. Setting mode offers change and unset for a
 * character's slot. Selling mode offers sell. Watching mode offers only close. Every mode calls
 * setCommonData for the close and cancel buttons and the master's image and texts. Setting and
 * selling also call setSlotInfo for the equipped character's icon and the sell flow, then
 * toggleButtons decides which action buttons show. Unset and sell send server requests. On
 * success, each updates Player's ornament data and raises OnDetach or OnSell with the ornament.
 */
using System;
using Donuts.Network;
using UnityEngine;
using UnityEngine.UI;

using Donuts;

public class OrnamentDetail : MonoBehaviour
{
	/// <summary>
	/// Raised after a successful take-off, once Player's ornament data has been updated.
	/// </summary>
	public event Action<NetworkModel.OrnamentLimitInfomarion> OnDetach;

	/// <summary>
	/// 記念品画面での売却後
	/// </summary>
	public event Action<NetworkModel.OrnamentLimitInfomarion> OnSell;

	/// <summary>
	/// A slotCharacterId of 0 means no character holds the ornament. The slot defaults are passed
	/// on unchanged to OrnamentSelectPopup when Change is tapped.
	/// </summary>
	public void SetDataForSetting(NetworkModel.OrnamentLimitInfomarion ornament, long targetCharacterId, long slotPos = -1L, long slotUserOrnamentId = -1L, long slotCharacterId = 0L, Action<OrnamentListData> onAttach = null)
	{
		this.change.AddTapSE();
		this.change.onClick.AddListener(delegate()
		{
			BasePopUp<OrnamentSelectPopup>.CreateInstance(delegate(OrnamentSelectPopup popup)
			{
				popup.SetDataForSetting(targetCharacterId, slotPos, slotUserOrnamentId, slotCharacterId, onAttach);
				popup.Show();
			}, PopUpAlphaType.Light);
		});
		this.unSet.AddTapSE();
		this.unSet.onClick.AddListener(delegate()
		{
			this.connectDetach(ornament, slotCharacterId);
		});
		// Unset is usable only when a character holds the ornament.
		this.unSet.interactable = (slotCharacterId != 0L);
		// A null ornament gives setCommonData a null master, so only close and cancel get wired
		// and the texts stay as they were.
		this.setCommonData((ornament != null) ? ornament.Master : null);
		this.setSlotInfo(ornament, slotCharacterId);
		this.toggleButtons(true);
	}

	public void SetDataForSelling(NetworkModel.OrnamentLimitInfomarion ornament, long slotCharacterId)
	{
		this.setCommonData((ornament != null) ? ornament.Master : null);
		this.setSlotInfo(ornament, slotCharacterId);
		this.toggleButtons(false);
	}

	/// <summary>
	/// Watching mode hides all three action buttons directly and skips setSlotInfo, so the
	/// character icon's container keeps its prefab state.
	/// </summary>
	public void SetDataForOnlyWatching(IngOrnamentMaster master)
	{
		this.setCommonData(master);
		this.sell.gameObject.SetActive(false);
		this.change.gameObject.SetActive(false);
		this.unSet.gameObject.SetActive(false);
	}

	private void setCommonData(IngOrnamentMaster master)
	{
		// Close and cancel both hide the same parent popup.
		OrnamentDetailPopup ornamentDetailPopup = base.GetComponentInParent<OrnamentDetailPopup>();
		this.close.AddCancelSE();
		this.close.onClick.AddListener(ornamentDetailPopup.Hide);
		this.cancel.AddCancelSE();
		this.cancel.onClick.AddListener(ornamentDetailPopup.Hide);
		if (master != null)
		{
			ResourceManager.Instance.LoadTexture(master.GetImageFileName(), delegate(Texture2D tex)
			{
				// The target is an Image, not a RawImage, so the texture is turned into a sprite
				// first.
				this.image.sprite = tex.ToSprite(null);
			});
			this.name.text = master.Name;
			this.description.text = master.Description.ToNonBreakingSpace();
			this.effectText.text = master.GetEffectText();
		}
	}

	private void setSlotInfo(NetworkModel.OrnamentLimitInfomarion ornament, long slotCharacterId)
	{
		// The character icon's container shows only when a character ID is given, and its face
		// loads in a callback.
		bool hasParentCharacter = slotCharacterId != 0L;
		this.charIcon.transform.parent.gameObject.SetActive(hasParentCharacter);
		if (hasParentCharacter)
		{
			CharacterMaster characterMaster = CharacterMaster.GetByPK(slotCharacterId);
			ResourceManager.Instance.LoadTexture(characterMaster.GetSquareFaceFileName(), delegate(Texture2D t)
			{
				this.charIcon.texture = t;
			});
		}
		this.sell.AddTapSE();
		this.sell.onClick.AddListener(delegate()
		{
			// This runs at tap time using the current money. For example, money 990 plus a 20 sell
			// price gives 1010; against a maximum of 1000, the warning is added. The warning does
			// not stop the sale.
			int sellG = ornament.Master.SellNum;
			int needG = (int)Player.Instance.UserStatus.money + sellG;
			bool isMax = needG > ServerConstKey.MaxGold.GetValue();
			BasePopUp<SimplePopup>.CreateInstance(delegate(SimplePopup confirmPopup)
			{
				confirmPopup.AddTitle(null);
				string text = MessageManager.GetMessage(MessageID.SellConfirm);
				if (isMax)
				{
					text = text + "\n" + MessageManager.GetMessage(MessageID.SellWarningMax);
				}
				string topInformation = text.ToRed(RedType.ExceptFirst);
				confirmPopup.AddTopInformation(topInformation, 24, HelpHintID.None, true);
				confirmPopup.AddLessonOrSellArea(string.Empty, sellG, 0);
				confirmPopup.AddButton(MessageID.ButtonLabelYes, delegate()
				{
					this.connectOrnamentSell(ornament);
				}, MessageID.ButtonLabelNo, null, false, false, false);
			}, PopUpAlphaType.Light);
		});
		// Only ornaments not held by a character (ID 0 or below) can be sold. In setting mode the
		// sell button is wired but hidden by toggleButtons.
		this.sell.interactable = (slotCharacterId <= 0L);
	}

	private void toggleButtons(bool forSetting)
	{
		this.sell.gameObject.SetActive(!forSetting);
		this.change.gameObject.SetActive(forSetting);
		this.unSet.gameObject.SetActive(forSetting);
	}

	private void connectDetach(NetworkModel.OrnamentLimitInfomarion ornament, long characterId)
	{
		// The take-off request names the character and the slot position, not the ornament's user
		// ID.
		Request<NetworkModel.ResIngCharacterOrnamentTakeoff> request = ApiClient.Instance.MakeRequest<NetworkModel.ResIngCharacterOrnamentTakeoff>(new IParamElement[]
		{
			new StringParam<long>("characterId", characterId),
			new StringParam<long>("slot", ornament.slotPosition)
		});
		request.OnSuccess += delegate(NetworkModel.ResIngCharacterOrnamentTakeoff res)
		{
			Player.Instance.UpdateOrnament(ornament.userOrnamentId, ornament.equipmentCount, -1L, 0L);
			// A brokenOrnament of -1 means none. Any other value is removed from the player's
			// ornaments.
			if (res.brokenOrnament != -1L)
			{
				Player.Instance.RemoveOrnaments(new long[]
				{
					res.brokenOrnament
				});
			}
			if (this.OnDetach != null)
			{
				this.OnDetach(ornament);
			}
		};
		base.StartCoroutine(request.Connect());
	}

	private void connectOrnamentSell(NetworkModel.OrnamentLimitInfomarion ornament)
	{
		Request<NetworkModel.ResIngCharacterOrnamentSell> request = ApiClient.Instance.MakeRequest<NetworkModel.ResIngCharacterOrnamentSell>(new IParamElement[]
		{
			new ListParam<long>("userOrnamentIds", new long[]
			{
				ornament.userOrnamentId
			})
		});
		request.OnSuccess += delegate(NetworkModel.ResIngCharacterOrnamentSell res)
		{
			// The popup is hidden first. Then the returned user status is copied into Player's,
			// the sold ornament is removed, and OnSell is raised.
			OrnamentDetailPopup popup = base.GetComponentInParent<OrnamentDetailPopup>();
			popup.Hide();

			Copier.CopyProperty(res.userStatus, Player.Instance.UserStatus);
			Player.Instance.RemoveOrnaments(new long[]
			{
				ornament.userOrnamentId
			});

			if (this.OnSell != null)
			{
				this.OnSell(ornament);
			}
		};
		base.StartCoroutine(request.Connect());
	}

	[SerializeField]
	private Image image;

	[SerializeField]
	private Text name;

	[SerializeField]
	private Text description;

	[SerializeField]
	private RawImage charIcon;

	[SerializeField]
	private Text effectText;

	[SerializeField]
	private Button close;

	[SerializeField]
	private Button change;

	[SerializeField]
	private Button unSet;

	[SerializeField]
	private Button sell;

	[SerializeField]
	private Button cancel;
}
