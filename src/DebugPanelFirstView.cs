#if DEBUG
using UnityEngine;

public class DebugPanelFirstView : MonoBehaviour
{
    public void SetOff()
    {
        GameUtility.GetEnumValues<Title>().ForEach(t =>
        {
            SaveManager.DeleteKey((SaveKey.FirstViewFlag).ToString() + (int)t);
        });
    }

    public void SetOn()
    {
        GameUtility.GetEnumValues<Title>().ForEach(t =>
        {
            SaveManager.SetInt((SaveKey.FirstViewFlag).ToString() + (int)t, 1);
        });
    }
}
#endif
