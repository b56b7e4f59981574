#if DEBUG
using UnityEngine;
using UnityEngine.UI;
using Donuts.Common;

public class DebugPanelData : MonoBehaviour
{
    [SerializeField]
    private Text dataText, sceneText;

    private int fps;
    private float time;
    private int count;

    // Update is called once per frame
    void Update()
    {
        count += 1;
        if (Time.time >= time)
        {
            fps = count;
            count = 0;
            time += 1;

            uint un = Profiler.usedHeapSize / 1048576;
            int n = SystemInfo.systemMemorySize;

            long ln = (long)(100 * un) / n;

            var userID = SingletonBase<Player>.Instance.SaveData == null ? 0 : SingletonBase<Player>.Instance.SaveData.UserID;
            dataText.text = string.Format("FPS:{0} / UserID:{1} / Revision:{2}\nMemory: {3}MB/{4}MB({5}%)", fps, userID, SaveManager.GetInt(SaveKey.rev, 0), un, n, ln);
        }
    }

    public void ClearUserData()
    {
        if (SingletonBase<Player>.Instance.SaveData == null)
        {
            SimplePopup.OkMessageWindow("ログイン後に押してください");
            return;
        }

        SingletonBase<Player>.Instance.SaveData.Delete();
        Application.Quit();
    }

    public void ClearRevision()
    {
        SingletonMonoBehaviour<ResourceManager>.Instance.Revision = 0;
    }

    public void DownRevision()
    {
        SingletonMonoBehaviour<ResourceManager>.Instance.Revision -= 1;
    }

    public void UpdateSceneData()
    {
        sceneText.text = string.Format("Scene : {0}", SingletonMonoBehaviour<SceneManager>.Instance.LoadingScene);
    }

}
#endif
