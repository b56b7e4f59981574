/*
 * Lesson-three settings mapped from JSON through JsonField properties with private setters. They
 * cover motion names, success and failure motion tables, BGM name and start time, direction
 * tables, play time and pose counts.
 */
using Donuts;
using Donuts.Datas;

public class PrivateLessonGame03Data
{
    [JsonField]
    public string[] MotionNameTable { get; private set; }

    [JsonField]
    public PrivateLessonGame03DataLongTable[] SuccessMotionTable { get; private set; }

    [JsonField]
    public long[] FailedMotionTable { get; private set; }

    [JsonField]
    public string BgmName { get; private set; }

    [JsonField]
    public float BgmStartTime { get; private set; }

    [JsonField]
    public PrivateLessonGame03DataLongTable[] DirectionTable { get; private set; }

    [JsonField]
    public long PlayTime { get; private set; }
    
    [JsonField]
    public long[] PoseCountTables { get; private set; }
}
