/*
 * Turns a comma-separated effect string from the level data into a timed list of background, group
 * and card-skill events, then plays them back as song time advances. The constructor parses every
 * entry, then runs skip() to catch up to the current song time without replaying past effects one
 * by one. After that, Update walks the same list forward with the shared nowIndex cursor. Each
 * entry is handled exactly once.
 */
using System.Linq;

public class EffectManager
{
	public enum Type
	{
		ChangeBG,
		ChangeGroup,
		CardSkill,
	}

	EffectData[] datalist;

	LiveStageManager manager;
	LiveStageUnitManager unitManager;

	int nowIndex;

	public EffectManager(LevelData levelData, LiveStageManager manager, LiveStageUnitManager unitManager )
	{
		this.manager = manager;
		this.unitManager = unitManager;

		// Each EffectData adds its offset to PrevTime, so it must start at zero before parsing or
		// every hit time would be shifted.
		levelData.PrevTime = 0;

		datalist = levelData.effectData.Split(',') .Select(e => new EffectData(e, levelData)) .ToArray();

		skip();
	}

	/// <summary>
	/// Advances past effects strictly earlier than the current song time when starting mid-song. It
	/// counts group changes to set the starting group and applies only the last background seen.
	/// Skipped card skills are not applied. An effect exactly at SongTime is left for Update.
	/// </summary>
	void skip()
	{
		int groupIndex = 0;

		EffectData latestBg = null;

		while(nowIndex < datalist.Length && datalist[nowIndex].HitTime < LiveStagePlayStatus.Instance.SongTime)
		{
			var data = datalist[nowIndex];
			if( data.Type == EffectManager.Type.ChangeBG)
			{
				latestBg = data;
			}
			else if (data.Type == EffectManager.Type.ChangeGroup)
			{
				++groupIndex;
			}
			++nowIndex;
		}

		unitManager.SetInitialGroup(groupIndex);
		if (latestBg != null)
		{
			manager.ChangeBG(latestBg);
		}
	}

	/// <summary>
	/// Fires every pending effect with HitTime at or before time, in list order. The list is
	/// time-ordered only because offsets accumulate, so a negative offset would hold later effects
	/// back behind an earlier-timed one.
	/// </summary>
	public void Update( float time )
	{
		while( nowIndex < datalist.Length )
		{
			var data = datalist[nowIndex];
			if( data.HitTime > time )
			{
				break;
			}

			switch(data.Type)
			{
				case Type.ChangeBG:
				{
					manager.ChangeBG(data);
					break;
				}

				case Type.CardSkill:
				{
					unitManager.ApplySkill(int.Parse(data.MetaData));
					break;
				}

				case Type.ChangeGroup:
				{
					unitManager.ChangeGroup();
					break;
				}
			}

			++nowIndex;
		}
	}
}


public class EffectData
{
	public float HitTime { get; private set; }
	public EffectManager.Type Type { get; private set; }
	public string MetaData { get; private set; }

	/// <summary>
	/// Parses entries such as "b4:x": one type letter, then an offset and metadata split on ':'.
	/// Offsets are cumulative: "b4:x,g2:y" gives times 4 and 6, each multiplied by EffectToTime.
	/// </summary>
	public EffectData( string str, LevelData levelData )
	{
		var split = str.Substring( 1 ).Split( ':' );
		levelData.PrevTime += int.Parse( split[ 0 ] );
		this.HitTime = levelData.PrevTime * levelData.EffectToTime;

		this.MetaData = split[ 1 ];

		switch( str[ 0 ] )
		{
			case 'b':
				this.Type = EffectManager.Type.ChangeBG;
				break;

			case 's':
				this.Type = EffectManager.Type.CardSkill;
				break;

			case 'g':
				this.Type = EffectManager.Type.ChangeGroup;
				break;
		}
	}
}
