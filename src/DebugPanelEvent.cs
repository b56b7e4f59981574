#if DEBUG
using UnityEngine;
using UnityEngine.UI;

public class DebugPanelEvent : MonoBehaviour
{
    [SerializeField]
    private DebugPanel parent;

    void Awake()
    {
        foreach (var button in GetComponentsInChildren<Button>(true))
        {
            var scene = button.name.ToEnum<Scene>();
            button.onClick.AddListener(() =>
            {
                parent.ToggleActive();
                SceneManager.Instance.LoadScene(scene);
            });
        }
    }
}
#endif
