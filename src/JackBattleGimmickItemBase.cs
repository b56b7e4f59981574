/*
 * Fills one gimmick choice button from a master record: an icon picked by GimmickId, the name
 * label, the effect shown as "+10%UP" for value 10, and the gold cost.
 */
using UnityEngine;
using UnityEngine.UI;

public class JackBattleGimmickItemBase : CanvasButton
{
    [SerializeField] private Sprite[] gimmickSprites;
    [SerializeField] private Image icon;
    [SerializeField] private Text effect;
    [SerializeField] private Text money;

    public void SetData(JackBattleGimmickMaster master)
    {
        icon.sprite = gimmickSprites[master.GimmickId];
        SetLabel(master.Name);
        effect.text = "+" + master.EffectValue + "%UP";
        money.text = master.UseMoney.ToString();
    }
}
