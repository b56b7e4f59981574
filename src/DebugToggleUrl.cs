/*
 * Stores one URL on a toggle, shows it on the child label, and when the toggle turns on hands
 * itself to the DebugPanelApiUrl singleton to select that URL.
 */
using UnityEngine;
using UnityEngine.UI;

public class DebugToggleUrl : MonoBehaviour
{
    [SerializeField]
    private string url;
    public bool isSelected = false;
    private Toggle toggle;

    private void Awake()
    {
        toggle = gameObject.GetComponent<Toggle>();
    }

    public void SetURL(string value)
    {
        url = value;
        if(gameObject.GetComponentInChildren<Text>() != null)
        {
            gameObject.GetComponentInChildren<Text>().text = url;
        }
    }

    public string GetURL()
    {
        return url;
    }

    /// <summary>
    /// Clears only the stored value; the child label keeps showing the old URL.
    /// </summary>
    public void DeleteURL()
    {
        url = string.Empty;
    }

    public void ClickToggle()
    {
        // Unity's overloaded equality treats a destroyed component as null, so the body is skipped
        // after destruction.
        if(this != null)
        {
            isSelected = toggle.isOn;
            if (toggle.isOn)
            {
                if (DebugPanelApiUrl.Instance != null)
                {
                    DebugPanelApiUrl.Instance.SetSelectURL_Obj(this);
                    DebugPanelApiUrl.Instance.SelectURL();
                }
            }
            else
            {
                gameObject.GetComponent<Image>().color = Color.white;
            }
        }
    }
}
