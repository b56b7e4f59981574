/*
 * Data for one potential row, copied from a CardMaster when built: card and type ids, leader skill
 * name and description, a fill amount and type-change flags. Later changes to the master do not
 * reach these read-only properties.
 */
using System;

public class PotentialListData : IListData
{
    public PotentialListData(CardMaster master, float fillAmount, bool canChangeType)
    {
        this.IsSelected = false;
        this.IsPickuped = false;

        this.CardId = master.CardId;
        this.CardTypeId = master.CardTypeId;
        this.LeaderSkillName = master.SkillLeaderMaster.SkillName;
        this.LeaderSkillDescription = master.SkillLeaderMaster.Description;
        this.FillAmount = fillAmount;
        // HasTypeChange comes from the master (positive TypePotential), while CanTypeChange is
        // whatever the caller passes.
        this.HasTypeChange = master.TypePotential > 0;
        this.CanTypeChange = canChangeType;
    }

    public System.Action TypeChangeCallback;

    /// <summary>
    /// Public and writable; PotentialListManager.EnableAll resets it to false on every row.
    /// </summary>
    public bool IsCurrentType;

    #region IListData
    public bool IsSelected { get; set; }

    public bool IsPickuped { get; set; }
    #endregion

    public int CardId { get; private set; }

    public int CardTypeId { get; private set; }

    public string LeaderSkillName { get; private set; }

    public string LeaderSkillDescription { get; private set; }

    public float FillAmount { get; private set; }

    public bool HasTypeChange { get; private set; }

    public bool CanTypeChange { get; private set; }
}
