/*
 * Player side of the preparation screen: it builds its stats from the player's main unit and shows
 * attack and HP bonus percentages.
 */
using NetworkModel;
using UnityEngine;
using UnityEngine.UI;
using Donuts.Common;

public class JackPlayerPanel : JackUnitBasePanel
{
    [SerializeField]
    private Text atkUpText;

    [SerializeField]
    private Text hpUpText;

    public void Initialize(TaskQueue task, long teamId)
    {
        var mainUnit = Player.Instance.GetMainUnit();
        var info = JackUnitInfo.CreateFromUserUnit(mainUnit);
        initialize(task, info, teamId);
        UpdatePowerUp();
    }

    /// <summary>
    /// A zero bonus hides its label's parent. For example, UpdatePowerUp(15) shows "15%" for attack
    /// and hides HP, and Initialize's call with no arguments hides both.
    /// </summary>
    public void UpdatePowerUp(int atkUp = 0, int hpUp = 0)
    {
        atkUpText.transform.parent.gameObject.SetActive(atkUp != 0);
        atkUpText.text = atkUp + "%";
        hpUpText.transform.parent.gameObject.SetActive(hpUp != 0);
        hpUpText.text = hpUp + "%";
    }
}
