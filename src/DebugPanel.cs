#if DEBUG
using UnityEngine;
using UnityEngine.UI;
using Donuts.Network;
using Donuts.Common;
using UnityEngine.SceneManagement;

public class DebugPanel : MonoBehaviour
{
	static DebugPanel obj;
	// デバッグパネルの初期化処理
	static void initialize()
	{
	}


	public static bool AutoPlay = false;
	public static bool IsLessonSkip = false;

    [SerializeField]
    private GameObject activeObject;

    [SerializeField]
    private GameObject deactiveObject;

    [SerializeField]
    private Image[] menuItems;

    [SerializeField]
    private GameObject[] panels;

    [SerializeField]
    private Text liveStageGap, connectionLog, errorLog;

    private bool isActive;

    static DebugPanel()
	{
	}

	public static void SetLiveStageGap(float gap)
	{
	}

	public static void SetColor(Color c)
	{
	}

	public static void SetConnectionLog(string log)
	{
	}

    // Use this for initialization
    void Start ()
    {
        Application.logMessageReceived += delegate (string condition, string stackTrace, LogType type)
        {
            var isError = type == LogType.Error || type == LogType.Exception || type == LogType.Assert;
            if (isError && !condition.StartsWith("String too long for TextMeshGenerator"))
            {
                errorLog.text = condition + "\n\n" + stackTrace;
            }
        };
    }
	
	public void ToggleActive()
	{
        // アクティブ化後は無効化できない
        if (deactiveObject.GetComponent<Image>().color == Color.red)
        {
            InputBlocker.Instance.ForceRelease();
            return;
        }

        isActive = !isActive;
        activeObject.SetActive(isActive);
        deactiveObject.SetActive(!isActive);
    }

    public void ToggleHideDebugButton()
    {
        var image = deactiveObject.GetComponent<Image>();
        image.enabled = !image.enabled;

        var text = deactiveObject.GetComponentInChildren<Text>();
        text.text = (text.text != string.Empty) ? string.Empty : "Show\nDebug";
    }

    public void CopyLog(Text text)
    {
        UniClipboard.SetText(text.text);
    }

    public void TogglePanel(GameObject targetPanel)
    {
        var index = panels.FirstIndexOf(p => p == targetPanel);
        for (int i = 0; i < panels.Length; ++i)
        {
            panels[i].SetActive(i == index);
            menuItems[i].enabled = i == index;
            menuItems[i].GetComponentInChildren<Button>().interactable = i != index;
        }
    }
}
#endif
