/*
 * Wraps one attack target entry and reads its win and lose counts once, from the match result
 * list, when it is constructed.
 */
using System.Linq;

public class AttackSelectListData: IListData {
    /// <summary>
    /// The enum order gives Win the value 1 and Lose the value 2, and these are compared against
    /// matchResultType.
    /// </summary>
    enum ResultType
    {
        None,
        Win,
        Lose,
    }

    public AttackSelectListData(NetworkModel.TeamBattleAttackList data)
    {
        this.IsSelected = false;
        this.IsPickuped = false;
        this.Data = data;
        // First throws InvalidOperationException when no entry matches, so matchResultInfo must
        // hold both a Win and a Lose entry.
        this.WinNum = data.matchResultInfo.First(r => r.matchResultType == (long)ResultType.Win).matchResultNum;
        this.LoseNum = data.matchResultInfo.First(r => r.matchResultType == (long)ResultType.Lose).matchResultNum;
    }

    /// <summary>
    /// このリストで選択されているか
    /// </summary>
    public bool IsSelected {
        get;
        set;
    }

    /// <summary>
    /// 現在ピックアップ(ポップアップ表示) されているか
    /// </summary>
    public bool IsPickuped {
        get;
        set;
    }

    public NetworkModel.TeamBattleAttackList Data {
        get;
        private set;
    }

    public long WinNum {
        get;
        private set;
    }

    public long LoseNum {
        get;
        private set;
    }
}
