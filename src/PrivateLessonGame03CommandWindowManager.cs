/*
 * Shows direction windows at random positions from posTable, never the same index twice in a row.
 * Windows come from a pool of three. Hide acts only on the window shown most recently.
 */
using System;
using UnityEngine;

public class PrivateLessonGame03CommandWindowManager : MonoBehaviour
{
    /// <summary> プールするウィンドウの数</summary>
    const int WindowNum = 3;

    /// <summary> この番号より前の場所は左側として、しましまを反転させる</summary>
    const int LeftWindowNum = 3;
   
    [SerializeField]
    private Vector3[] posTable;

    [SerializeField]
    private PrivateLessonGame03CommandWindow gameObjectWindow;

    SimplePool<PrivateLessonGame03CommandWindow> windowPool;
    PrivateLessonGame03CommandWindow window;

    /// <summary>
    /// −1 means no position has been shown yet, so the first draw always succeeds.
    /// </summary>
    int lastPosition = -1;//最後に表示した場所をチェック

    /// <summary>
    /// 初期化
    /// </summary>
    public void Initialize()
    {
        windowPool = new SimplePool<PrivateLessonGame03CommandWindow>(gameObjectWindow, WindowNum);
    }

    public void Show(PrivateLessonGame03Flick.Direction direction)
    {
        int index = -1;
        // Draws again until the index differs from the last one, so posTable needs at least two
        // entries for later calls to finish.
        do
        {
            index = UnityEngine.Random.Range(0, posTable.Length);
        } while (lastPosition == index);

        lastPosition = index;
        window = windowPool.GetInstance();
        // Indices 0–2 count as left side and get the flipped frame.
        window.Show(direction, posTable[index], index < LeftWindowNum);
    }

    public void Hide()
    {
        window.Hide();
    }
}
