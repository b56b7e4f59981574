/*
 * Schedules the measure lines. Initialize places one or two pooled lines and the start dummy line.
 * After that, CreateVerticalLine runs each frame and acts once GameTime plus a two-measure offset
 * reaches the next scheduled time. It spawns a pooled line while the counter is above 1, a
 * separately instantiated goal line when it equals 1, and nothing after that. Every firing
 * advances the schedule by one measure.
 */
using UnityEngine;
/// <summary> 
/// P-Lesson05:ゲーム
/// 縦線の管理
/// </summary>
public class PrivateLessonGame01VerticalLineManager : MonoBehaviour
{
    //縦線の最大発生数
    //2小節分 + α(入って出っていくダミー線用)
    const int VerticalLineObjectNum = 4;

    //通常の縦線生成回数
    const int VerticalLineTimeLastOne = 1;

    /// <summary>
    /// スタートする場所より前から発生するバー数
    /// オフセットの計算に使う
    /// </summary>
    const float OffsetMeasureNum = 2f;

    /// <summary>マネージャー</summary>
    [SerializeField]
    private PrivateLessonGame01Manager manager;

    //縦線プレハブ
    [SerializeField]
    private PrivateLessonGame01VerticalLine gameObjectVerticalLine;
    
    //ゴールの縦線
    [SerializeField]
    private PrivateLessonGame01VerticalLine gameObjectVerticalLineGoalLine;
    
    //スタートの線
    [SerializeField]
    private PrivateLessonGame01VerticalLine gameObjectStartLine;

    //縦線生成回数
    float verticalLineTimerNum;
    //*縦線の発生する時間
    float verticalLineTimerNext;

    //共通のパラメータ
    PrivateLessonGame01Manager.PrivateLessonGame01Param param;
    
    //オブジェクトプール
    SimplePool<PrivateLessonGame01VerticalLine> verticalLinePool;

    /// <summary>
    /// Two measures of lead time, both when deciding to spawn and when setting the first line time.
    /// </summary>
    float offsetTime = 0;
    
    /// <summary>
    /// 初期化
    /// </summary>
    public void Initialize(PrivateLessonGame01Manager.PrivateLessonGame01Param param)
    {
        this.param = param;
        
        // Pool of 4 line objects.
        verticalLinePool = new SimplePool<PrivateLessonGame01VerticalLine>(this.gameObjectVerticalLine, VerticalLineObjectNum);

        // Despite its name, this holds OneBeatTime; the start dummy line's wake time is one beat
        // after the first line.
        float oneMeasureTime = param.Data.OneBeatTime;
        offsetTime = param.Data.MeasureTime * OffsetMeasureNum;

        // For example, a 2 s measure and a 0.25 s half beat give 4 − 0.125 = 3.875 s.
        verticalLineTimerNext = offsetTime - param.Data.HalfBeatTime/2;
        float wakeTime = verticalLineTimerNext + oneMeasureTime;


        // フェードインで0拍目から始まる場合はスタートラインを2本使う
        int measureNum = param.Data.BgmFadeInBeat != 0 ? 2 : 1;
        for (int i = 0; i < measureNum; i++)
        {
            // These lines are placed before play, and each one pushes the schedule forward by a
            // measure.
            this.createVerticalLine(verticalLineTimerNext);
            verticalLineTimerNext += param.Data.MeasureTime;
        }

        // For example, 12 game measures give 12 regular lines, then one goal line when the counter
        // reaches 1.
        verticalLineTimerNum = param.Data.MeasureNumGame + 1; //ボタンを止めてよくなるやつと、最後の線の分

        //スタートのダミー線の初期化
        gameObjectStartLine.Initialize(param, wakeTime, param.NoteStartY);
    }

    /// <summary>
    /// ゲーム終了の縦線と、最初のダミー縦線
    /// 
    /// 最初のダミー縦線は、初めのボタンを離しても良い状態と
    /// ゴールの線をかぶせないためにある
    /// </summary>
    public void CreateVerticalLine()
    {
        //もし生成タイムに到達したら
        if (manager.GameTime + this.offsetTime >= verticalLineTimerNext)
        {
            // Regular lines come from the pool while more than one firing remains.
            if (verticalLineTimerNum > 1)
            {
                createVerticalLine(verticalLineTimerNext);
            }
            else if (verticalLineTimerNum == 1)
            {
                //終了lineの作成
                var no = GameObject.Instantiate<PrivateLessonGame01VerticalLine>(this.gameObjectVerticalLineGoalLine);
                no.Initialize(param, verticalLineTimerNext, param.NoteStartY);
            }
            verticalLineTimerNext += param.Data.MeasureTime;
            // Keeps counting below 1, so neither branch ever runs again.
            verticalLineTimerNum--;
        }
    }

    /// <summary>
    /// All regular lines start at the spawn X with y NoteStartY.
    /// </summary>
    private void createVerticalLine(float time)
    {
        var instance = verticalLinePool.GetInstance();
        instance.Initialize(param, time, param.NoteStartY);
    }
}
