#if DEBUG
using UnityEngine;
using UnityEngine.UI;

public class DebugPanelIngHome : MonoBehaviour
{
    [SerializeField]
    private DebugPanel parent;

    void Awake()
    {
        GetComponent<Button>().onClick.AddListener(() =>
        {
            StartCoroutine(GameUtility.CaptureScreen(texture =>
            {
                parent.ToggleActive();
                var param = new IngHomeLoadParameter(texture);
                SceneManager.Instance.LoadScene(Scene.IngHome, param);
            }));
        });
    }
}
#endif
