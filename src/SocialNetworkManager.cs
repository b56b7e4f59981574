/*
 * Holds the social link screen's buttons and texts. ShowAlertText swaps the description block for
 * the alert text, and SetUserInfo writes the id and name labels.
 */
using UnityEngine;
using UnityEngine.UI;

public class SocialNetworkManager : MonoBehaviour
{
	public HighlightButton FacebookBtn;
	public HighlightButton TwitterBtn;
	public HighlightButton LINEBtn;
	public HighlightButton GooglePlusBtn;

	public GameObject descriptionDetail;
	public Text userID;
	public Text playerName;
	public Text alertText;
	public Text descriptionText;


	public HighlightButton OKButton;
	public HighlightButton CancelButton;

	public void ShowAlertText()
	{
		this.descriptionDetail.SetActive(false);
		this.alertText.gameObject.SetActive(true);
	}

	public void SetUserInfo(string userID, string playerName)
	{
		this.userID.text = userID;
		this.playerName.text = playerName;
	}
}
