/*
 * Log popup that stays alive after hiding: initialize builds the list once, AddData appends
 * entries, and Show scrolls to the bottom before sliding in.
 */
using UnityEngine;

/// ADVログのポップアップ
public class AdvLogListPopup : BasePopUp<AdvLogListPopup>
{
	AdvLogScrollView scrollView;
	
	protected override void initialize ()
	{
		releaseShowBlock();
		destroyOnHide = false;
		setCloseButton(false);
		scrollView = GetComponentInChildren<AdvLogScrollView>();
		scrollView.MakeList();
	}

	public override void Show ()
	{
		scrollView.ToBottom();
		base.Show ();
	}

	public void AddData(AdvLogListData data)
	{
		scrollView.AddData(data);
	}
}
