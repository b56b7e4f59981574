using NetworkModel;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One unit in the unit change list: name, totals, the first group's faces and a mark on the main
/// unit. Tapping it makes the unit the main unit.
/// </summary>
public class UnitChangeNode : LayoutGroupListNode<UserUnit>
{
	[SerializeField] private UnitChangeListManager listManager;
	[SerializeField] private Button button;
	[SerializeField] private Text unitId;
	[SerializeField] private Text unitName;
	[SerializeField] private Text totalHp;
	[SerializeField] private Text totalAtk;
	[SerializeField] private Text totalCp;
	[SerializeField] private RawImage[] unitImages;
	[SerializeField] private GameObject mainMark;

	private UserUnit data;

	void Awake()
	{
		button.AddTapSE();
		button.onClick.AddListener(() => listManager.ChangeMainUnit(data));
	}

	public override void SetData(UserUnit data)
	{
		this.data = data;
		unitId.text = data.UnitIdString;
		unitName.text = data.unitName;
		totalHp.text = data.GetTotalHP().ToString();
		totalAtk.text = data.GetTotalAtk().ToString();
		totalCp.text = data.GetTotalCost().ToString();
		mainMark.SetActive(data.IsMain);

		for (var i = 0; i < unitImages.Length; i++)
		{
			// Group 1 faces by position (1-based); an empty slot shows the default face.
			var card = data.GetCardFromPosition(1, i + 1);
			var img = unitImages[i];
			var fileName = card == null ? CardMaster.GetCardFaceFileName(0) : card.Master.GetCardFaceFileName();
			ResourceManager.Instance.LoadTexture(fileName, tex => img.texture = tex);
		}
	}
}
