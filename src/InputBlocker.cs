/*
 * Keeps a full-screen blocking object active while any Block call has no matching Release,
 * optionally with a loading indicator. The debug panel is red while blocking. Calls nest through a
 * counter.
 */
using UnityEngine;

public class InputBlocker : MonoBehaviour
{
    #region プロパティ

    public static InputBlocker Instance { get; private set; }

    public bool IsBlocking
    {
        get
        {
            return blockCount > 0;
        }
    }

    #endregion プロパティ

    #region SerializeField

    [SerializeField]
    private GameObject loading;

    #endregion SerializeField

    #region フィールド

    private int blockCount;

    #endregion フィールド

    #region メソッド

    private void Awake()
    {
        Instance = this;
        ForceRelease();
    }

    public void Block()
    {
        gameObject.SetActive(true);
        blockCount++;
        DebugPanel.SetColor(Color.red);
    }

    public void BlockWithDownLoading()
    {
        loading.SetActive(true);
        Block();
    }

    /// <summary>
    /// An extra Release keeps the count at zero and hides everything again.
    /// </summary>
    public void Release()
    {
        if (blockCount > 0)
        {
            blockCount--;
        }
        if (blockCount == 0)
        {
            gameObject.SetActive(false);
            loading.SetActive(false);
            DebugPanel.SetColor(Color.white);
        }
    }

    public void ForceRelease()
    {
        gameObject.SetActive(false);
        loading.SetActive(false);
        blockCount = 0;
        DebugPanel.SetColor(Color.white);
    }

    #endregion メソッド
}
