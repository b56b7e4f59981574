/*
 * Describes how a scenario is released. GetByPK finds the row by ScenarioId and, depending on its
 * Type, copies it into a matching subclass through Convert. The virtual members (sprite index,
 * condition text, message, CanRelease, popups) then act for that release type, while the base
 * class returns neutral defaults.
 */
using Master;
using System.Linq;

/// <summary>
/// ScenarioReleaseMaster
/// </summary>
public class ScenarioReleaseMaster : MasterBase<ScenarioReleaseMaster>
{
	/// <summary>
	/// シナリオの解放条件を定義している列挙型
	/// </summary>
	public enum ReleaseType
	{
		/// <summary>
		/// Values are numbered by position: None is 0, Item 1, and so on up to Mission 7. They are
		/// compared with the stored Type, so reordering them would change how rows map.
		/// </summary>
		None,
		Item,
		FriendPoint,
		Scout,
		LegendBoss,
		Event,
		Hidden,
		Mission,
	}

	public int Id { get; private set; }
	public int ScenarioId { get; private set; }
	public int Type { get; private set; }
	public int ContentId { get; private set; }
	public int Num { get; private set; }

	/// <summary>
	/// Gets the by pk.
	/// </summary>
	/// <returns>The by pk.</returns>
	/// <param name="values">Values.</param>
	public static ScenarioReleaseMaster GetByPK(params long[] values)
	{
		var release = MasterBase<ScenarioReleaseMaster>.Load().FirstOrDefault(d => d.ScenarioId == values[0]);
		// A missing row is treated as None, which skips every case below and returns null.
		ReleaseType type = (ReleaseType)(release == null ? 0 : release.Type);
		switch (type)
		{
			// アイテムで解放
			case ReleaseType.Item:          return release.Convert<ScenarioItemReleaseMaster>();
			// 親密度で解放
			case ReleaseType.FriendPoint:   return release.Convert<ScenarioFriendPointReleaseMaster>();
			// どのスカウトというかはscenarioReleaseマスタで判断できない
			case ReleaseType.Scout:         return release.Convert<ScenarioScoutReleaseMaster>();
			// レギュラーLegend内のボスの進捗
			case ReleaseType.LegendBoss:    return release.Convert<ScenarioLegendBossReleaseMaster>();
			// イベントに参加していること
			case ReleaseType.Event:         return release.Convert<ScenarioEventReleaseMaster>();

			case ReleaseType.Mission:
				return release.Convert<ScenarioMissionReleaseMaster>();
		}

		// For None, Hidden or an undefined Type, the base-class row is returned unconverted;
		// IsHidden still detects Hidden.
		return release;
	}

	/// <summary>
	/// 解放条件の分類によって変化するスプライトのインデックスを返す
	/// </summary>
	public virtual int ReleaseSpriteIndex
	{
		get { return 0; }
	}

	/// <summary>
	/// 解放条件にダイアログに表示するテキストを返す
	/// </summary>
	public virtual string ReleaseConditionText
	{
		// By default the condition text is just the required count, for example Num 5 gives "5".
		get { return Num.ToString(); }
	}

	public bool IsHidden
	{
		get { return Type == (int)ReleaseType.Hidden; }
	}

	/// <summary>
	/// 特定の派生クラスにキャストする
	/// </summary>
	public ScenarioReleaseMaster Convert<T>() where T : ScenarioReleaseMaster, new()
	{
		// The new() constraint allows a fresh subclass instance to be created. Copier then copies
		// the property values into it, so the result keeps this row's Id, ScenarioId, Type,
		// ContentId and Num.
		var dest = new T();
		Copier.CopyProperty(this, dest);
		return dest;
	}

	/// <summary>
	/// 解放条件に応じたダイアログのメッセージを返す
	/// </summary>
	/// <param name="episodeName">指定したエピソード名</param>
	protected virtual string getMessage(string episodeName)
	{
		return string.Empty;
	}

	/// <summary>
	/// 派生クラス側でfalseを返すようになったら、ScenarioEpisodeDetailViewの未読エピソード選択では、スキップ対象となる
	/// </summary>
	public virtual bool CanRelease()
	{
		// The base class never blocks release; only overrides can return false.
		return true;
	}

	public virtual void ShowConfirmPopup(PlayableEpisodeListData data, System.Action callback = null)
	{
		
	}

	public virtual void ShowShortagePopup()
	{
		
	}
}
