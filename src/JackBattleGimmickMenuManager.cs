/*
 * Drives the gimmick menu. It splits the gimmick masters by EffectType into an attack group (1)
 * and an HP group (2), wires both groups to recompute the total cost on every tap, and on OK
 * reports both groups' GimmickIds or else calls onCancel.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Donuts.Common;

public class JackBattleGimmickMenuManager : MonoBehaviour
{
    private enum AtkOrHp
    {
        Atk = 1,
        Hp = 2
    }

    [SerializeField] private JackBattleGimmickButtonGroup atkGroup;
    [SerializeField] private JackBattleGimmickButtonGroup hpGroup;
    [SerializeField] private Text ownGold;
    [SerializeField] private Text cost;
    [SerializeField] private GameObject shortage;
    [SerializeField] private Button okButton;
    [SerializeField] private Button cancelButton;

    public void Initialize(int selectAtkId, int selectHpId, System.Action<int, int> onDecide, System.Action onCancel)
    {
        JackBattleGimmickMaster[] atkMasters = MasterBase<JackBattleGimmickMaster>.FindAll(g => g.EffectType == (int)AtkOrHp.Atk).ToArray();
        atkGroup.Initialize(atkMasters, selectAtkId, updateCost);
        JackBattleGimmickMaster[] hpMasters = MasterBase<JackBattleGimmickMaster>.FindAll(g => g.EffectType == (int)AtkOrHp.Hp).ToArray();
        hpGroup.Initialize(hpMasters, selectHpId, updateCost);
        okButton.AddTapSE();
        okButton.onClick.AddListener(() => onDecide.Invoke(atkGroup.GimmickId, hpGroup.GimmickId));
        cancelButton.AddCancelSE();
        cancelButton.onClick.AddListener(() => onCancel.Invoke());
        // Runs once after both groups hold their initial Value, so the first view already shows
        // the cost of the preselected gimmicks.
        updateCost();
    }

    public void updateCost()
    {
        var userMoney = Player.Instance.UserStatus.money;
        ownGold.text = userMoney.ToString();
        int useCost = atkGroup.Cost + hpGroup.Cost;
        // When the summed cost exceeds the user's money, the cost turns red, the shortage notice
        // shows and OK is disabled. For example, costs of 300 and 500 against 700 owned block OK.
        var isEnough = userMoney >= useCost;
        cost.text = isEnough ? useCost.ToString() : useCost.ToString().ToRed();
        shortage.SetActive(!isEnough);
        okButton.interactable = isEnough;
    }
}
