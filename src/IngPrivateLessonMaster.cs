using UnityEngine;
using System.Linq;

/// <summary> INGPrivateLesson Resourcesに格納されているイベント時限定レッスン情報 </summary>
public class IngPrivateLessonMaster : MasterBase<IngPrivateLessonMaster>
{
    public int LessonId { get; private set; }
    public string Name { get; private set; }
    /// <summary> TypeIdは1だと基礎か応用、2だと絆 </summary>
    public int TypeId { get; private set; }
    /// <summary>
    /// The last LessonId in a lock group holds 2 here.
    /// </summary>
    public int IsLock { get; private set; }
    //↑ロック制限グループ内最後のLessonIdが2になっている。
    public int RuleNum { get; private set; }

    /// <summary>
    /// Matches on LessonId, the primary key, and returns the lesson with that id.
    /// </summary>
    public static IngPrivateLessonMaster GetByPK(long value)
    {
        return Load().FirstOrDefault(d => d.LessonId == value);
    }
}
