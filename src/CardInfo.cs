/*
 * Fills a card's stat panel either from a player's owned card or from master data alone, with
 * every field optional so one component fits layouts that show only some stats. Both SetData
 * overloads run setCommon first, which also stores the master for ApplySparkleToMaxLevel, then
 * setLevel and the hp, attack, lock and experience fields for their source. ClearData blanks every
 * text, hides the lock and empties the gauge.
 */
using UnityEngine;
using UnityEngine.UI;

public class CardInfo : MonoBehaviour
{
	[SerializeField]
	protected Text cardName;

	[SerializeField]
	protected Text level;

	[SerializeField]
	protected Text hp;
	
	[SerializeField]
	protected Text cp;
	
	[SerializeField]
	protected Text atk;
	
	[SerializeField]
	protected Text type;
	
	[SerializeField]
	protected Text skill;
	
	[SerializeField]
	protected Text leaderSkill;
	
	[SerializeField]
	protected Image leaderSkillLocked;

	[SerializeField]
	protected Transform exp;

	/// <summary>
	/// Set by setCommon; ApplySparkleToMaxLevel reads it, so a SetData call must come first.
	/// </summary>
	private CardMaster master;

    public virtual void SetData(NetworkModel.UserCard card)
    {
        setCommon(card.Master);
        setLevel((int)card.level, (int)card.LevelMax);

        if (hp != null)
        {
            hp.text = card.hp.ToString();
        }

        if (atk != null)
        {
            atk.text = card.atk.ToString();
        }

        if (leaderSkillLocked != null)
        {
            leaderSkillLocked.gameObject.SetActive(card.IsLeaderSkillLocked());
        }

        if (exp != null)
        {
            exp.SetLocalScaleX(card.GetExpProgress());
        }
    }

    /// <summary>
    /// With master data only, the level reads 1/Max, or Max/Max in red when isLevelMax, and hp and
    /// attack switch between default and maximum values.
    /// </summary>
    public virtual void SetData(CardMaster master, bool isLevelMax)
    {
        setCommon(master);
        setLevel(1, master.MaxLevel, isLevelMax);

        if ( hp != null )
        {
            hp.text = ( isLevelMax ? master.MaxHp : master.DefaultHp ).ToString();
        }

        if ( atk != null )
        {
            atk.text = ( isLevelMax ? master.MaxAttack : master.DefaultAttack ).ToString();
        }

        if (leaderSkillLocked != null)
        {
            // The lock shows whenever the master has a skill potential above zero.
            leaderSkillLocked.gameObject.SetActive(master.SkillPotential > 0);
        }

        if (exp != null)
        {
            // A master-only card has no experience, so the gauge is drawn empty.
            exp.SetLocalScaleX(0);
        }
    }

    protected void setLevel(int currentNum, int maxNum, bool isLevelMax = false)
    {
	    if (level != null)
	    {
	        // Example: maxNum 50 and currentNum 12 give "12/50"; with isLevelMax the current part
	        // becomes "50" passed through ToRed.
	        string currentLevelLabel = isLevelMax ? maxNum.ToString().ToRed() : currentNum.ToString();
	        level.text = currentLevelLabel + "/" + maxNum;
	    }
    }

    public void ApplySparkleToMaxLevel(long sparkleTime)
    {
        // Example: master max 40 and sparkleTime 5 give "1/45"; the current level is always drawn
        // as 1, even after the UserCard overload.
        setLevel(1, master.MaxLevel + (int)sparkleTime);
    }

    /// <summary>
    /// Virtual so subclasses can fill extra fields; an override must still store the master for
    /// ApplySparkleToMaxLevel.
    /// </summary>
    protected virtual void setCommon(CardMaster master)
    {
        this.master = master;

        if (cardName != null)
        {
            cardName.text = master.CardName;
        }

        if (cp != null)
        {
            cp.text = master.Cost.ToString();
        }
        
        if (type != null)
        {
            type.text = master.CardTypeMaster.TypeName;
        }
	                
        if (skill != null)
        {
            skill.text = master.SkillMemberMaster.SkillName;
        }
	                
        if (leaderSkill != null)
        {
            leaderSkill.text = master.SkillLeaderMaster.SkillName;
        }
    }

    public virtual void ClearData()
    {
        if (cardName != null)
        {
            cardName.text = string.Empty;
        }

        if (level != null)
        {
            level.text = string.Empty;
        }

        if (hp != null)
        {
            hp.text = string.Empty;
        }

        if (cp != null)
        {
            cp.text = string.Empty;
        }

        if (atk != null)
        {
            atk.text = string.Empty;
        }

        if (type != null)
        {
            type.text = string.Empty;
        }

        if (skill != null)
        {
            skill.text = string.Empty;
        }

        if (leaderSkill != null)
        {
            leaderSkill.text = string.Empty;
        }

        if (leaderSkillLocked != null)
        {
            leaderSkillLocked.gameObject.SetActive(false);
        }

        if (exp != null)
        {
            exp.SetLocalScaleX(0);
        }
    }
}
