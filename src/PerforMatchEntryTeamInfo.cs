/*
 * Shows the team's rank image and type icon and name. Initialize does nothing when teamType is 0.
 * Otherwise it activates all three images and picks sprites, with teamType 1-based (type 1 uses
 * index 0) while rank indexes rankImages directly. ToggleImages shows or hides the rank and the
 * type separately.
 */
using UnityEngine;
using UnityEngine.UI;

public class PerforMatchEntryTeamInfo : MonoBehaviour
{
	[SerializeField]
	private Image rankImg;
	[SerializeField]
	private Image typeIcon;
	[SerializeField]
	private Image typeName;

	[SerializeField]
	private Sprite[] iconImages;
	[SerializeField]
	private Sprite[] typeNames;
	[SerializeField]
	private Sprite[] rankImages;

	public void Initialize(TaskQueue task, long rank, long teamType)
	{
		//未結成だったらはTeamType0で返ってくる
		if(teamType == 0){ return; }
		this.ToggleImages(true, true);
		this.typeIcon.sprite = this.iconImages[teamType - 1];
		this.typeName.sprite = this.typeNames[teamType - 1];
		this.rankImg.sprite = this.rankImages[rank];
	}

	public void ToggleImages(bool isRankShow = true, bool isTeamTypeShow = true)
	{
		this.rankImg.gameObject.SetActive(isRankShow);
		this.typeIcon.gameObject.SetActive(isTeamTypeShow);
		this.typeName.gameObject.SetActive(isTeamTypeShow);
	}

}
