#if DEBUG
using UnityEngine;
using UnityEngine.UI;

public class DebugPanelAdv : MonoBehaviour
{
    [SerializeField]
    private DebugPanel parent;

    [SerializeField]
    private Text fileName;

    public void Play()
    {
        parent.ToggleActive();
        AdvPlayer.CreateInstance(fileName.text + ".txt", player =>
        {
            player.Play(true, true, true, AdvPlayer.SkipType.HasRecollection);
        });
    }
}
#endif
