#if DEBUG
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Donuts.Network;
using Donuts.Common;

/// <summary>
/// Custom GO to server with defined URL names
/// </summary>
public class DebugPanelApiUrl : MonoBehaviour
{
    [SerializeField]
    InputField inputFieldURL;

    [SerializeField]
    GameObject toggleUrl_GO;

    [SerializeField]
    DebugToggleUrl selectedURL;

    [SerializeField]
    Transform parentContentView;

    [SerializeField]
    List<DebugToggleUrl> urlList;
    #region URL
    [SerializeField]
    List<string> urlServer = new List<string>();
    #endregion

    [SerializeField]
    Text currentBaseURL_Text;

    [SerializeField]
    GameObject confirmURLPanel;

    [SerializeField]
    Text confirmURLText;

    static DebugPanelApiUrl instance;

    public static DebugPanelApiUrl Instance
    {
        get
        {
            if (instance == null)
            {
                instance = GameObject.FindObjectOfType<DebugPanelApiUrl>();
            }
            return instance;
        }
    }

    void Awake()
    {
        instance = this;
    }
    // Use this for initialization
    void Start()
    {
        LoadURL(); // Check on Start if has any URL Saved and Create ToggleURL on Start
        GetCurrentBaseURL();
    }


    private void GetCurrentBaseURL()
    {
        if(SingletonBase<ApiClient>.Instance  != null )
        currentBaseURL_Text.text =    SingletonBase<ApiClient>.Instance.GetBaseURL();
    }

    public void SaveListURL()
    {
        string listJson = "";
        if (urlList.Count != 0)
        {
            for (int i = 0; i < parentContentView.childCount; i++)
            {
                if (i != parentContentView.childCount - 1)
                {
                    listJson = listJson + urlList[i].GetURL() + ",";
                }
                else
                {
                    if (urlList[i] != null)
                    {
                        listJson = listJson + urlList[i].GetURL();
                    }
                }
            }
            PlayerPrefs.SetString("urlList", listJson);
        }
        else
        {
            PlayerPrefs.DeleteKey("urlList");
           
        }
        Debug.Log("Save urlList : " + listJson);
        PlayerPrefs.Save();
    }


    void LoadURL()
    {
        if(urlServer.Count != 0)
        {
            for (int i = 0; i < urlServer.Count; i++)
            {
                // Let's create Prefab URL
                GameObject go = CreateURLObject(string.Empty, false, Color.white);
                DebugToggleUrl newUrl = go.GetComponent<DebugToggleUrl>();
                newUrl.SetURL(urlServer[i]);
                #region Apply "Selected URL" in PlayerPrefs
                if (PlayerPrefs.GetString("BaseURL") != string.Empty)
                {
                    if (newUrl.GetURL() == PlayerPrefs.GetString("BaseURL"))
                    {
                        newUrl.isSelected = true;
                    }
                }
                #endregion

                if (newUrl.isSelected)
                {
                    newUrl.GetComponent<Toggle>().isOn = true;
                    newUrl.GetComponent<Image>().color = Color.green;
                    newUrl.GetComponentInChildren<Text>().text = newUrl.GetURL();
                    newUrl.ClickToggle();
                }
                // Save List URL Prefab to the List
                addURL(newUrl);
            }
        }

    }

    /// <summary>
    /// LOAD URL in PlayerPrefs
    /// </summary>
    public void LoadListURL()
    {
        string listJsonStr = PlayerPrefs.GetString("urlList");

        if (listJsonStr != string.Empty)
        {
            string[] arr = listJsonStr.Split(",".ToCharArray());

            for (int i = 0; i < arr.Length; i++)
            {
                // Let's create Prefab URL
                GameObject go = CreateURLObject(string.Empty,false, Color.white);
                DebugToggleUrl newUrl = go.GetComponent<DebugToggleUrl>();
                if (arr[i].ToString() != string.Empty)
                {
                    newUrl.SetURL(arr[i].ToString());
                    #region Apply "Selected URL" in PlayerPrefs
                    if (PlayerPrefs.GetString("BaseURL") != string.Empty)
                    {
                        if (newUrl.GetURL() == PlayerPrefs.GetString("BaseURL"))
                        {
                            newUrl.isSelected = true;
                        }
                    }
                    #endregion
                }
                if(newUrl.isSelected)
                {
                    newUrl.GetComponent<Toggle>().isOn = true;
                    newUrl.GetComponent<Image>().color = Color.green;
                    newUrl.GetComponentInChildren<Text>().text = newUrl.GetURL();
                    newUrl.ClickToggle();
                }
                // Save List URL Prefab to the List
                addURL(newUrl);
            }
        }
         
    }

    GameObject CreateURLObject(string url, bool isSelect, Color color)
    {
        GameObject go = Instantiate(toggleUrl_GO, parentContentView.position, parentContentView.rotation) as GameObject;
        go.transform.SetParent(parentContentView.transform);
        go.transform.localScale = new Vector3(1, 1, 1);

        go.GetComponent<Toggle>().isOn = isSelect;
        go.GetComponent<Image>().color = color;

        DebugToggleUrl newUrl = go.GetComponent<DebugToggleUrl>();
        newUrl.SetURL(url);
        newUrl.isSelected = isSelect;

        return go;
    }

    #region "Custom URL"
    /// <summary>
    /// ADD URL 
    /// </summary>
    public void AddURLButton()
    {
        if(inputFieldURL.text == string.Empty)
        {
            inputFieldURL.text = SingletonBase<ApiClient>.Instance.GetBaseURL() ;
        }

        

        GameObject go = CreateURLObject(inputFieldURL.text,false, Color.white);
        // Add URL Object to List
        addURL(go);

        // Save URL while Press Add button
        SaveListURL();
    }

    void addURL(GameObject go)
    {
        DebugToggleUrl comUrl = go.GetComponent<DebugToggleUrl>();
        urlList.Add(comUrl);
    }

    void addURL(DebugToggleUrl url)
    {
        urlList.Add(url);
    }


    public void ClearURL()
    {
        PlayerPrefs.SetString("urlList", string.Empty);
    }


    public void DeleteURL()
    {
        if (selectedURL != null)
        {
            urlList.Remove(selectedURL);
            DestroyImmediate(selectedURL.gameObject);
        }

        SaveListURL();
    }

    public void DeleteAllURL()
    {
        for(int i = 0;i<urlList.Count;i++)
        {
            DestroyImmediate(urlList[i].gameObject);
        }

        urlList.Clear();

        SaveListURL();
    }
    #endregion

    #region "SaveSelected URL"
    public void SaveCurrentBaseURL()
    {
        if(selectedURL != null)
        {
            PlayerPrefs.SetString("selectedURL", selectedURL.GetURL());
            //Update Display
            currentBaseURL_Text.text = selectedURL.GetURL();
            // Display dialog Confirm Selected URL
            confirmURLText.text = "Selected URL is : " + currentBaseURL_Text.text;

            if(SingletonBase<ApiClient>.Instance != null)
            {
                SingletonBase<ApiClient>.Instance.SetBaseURL(selectedURL.GetURL());
            }
        }

        SaveListURL();
        ToggleConfirmURL();
    }

    // Toggle Confirm URL Panel
    public void ToggleConfirmURL()
    {
        confirmURLPanel.SetActive(!confirmURLPanel.activeSelf);
    }

    public void SetSelectURL_Obj(DebugToggleUrl obj)
    {
        selectedURL = obj;
    }

    public void SelectURL()
    {

        foreach (DebugToggleUrl obj in urlList)
        {
            if (obj != selectedURL)
            {
                obj.isSelected = false;
                obj.GetComponent<Toggle>().isOn = false;
                obj.GetComponent<Image>().color = Color.white;
            }
            else
            {
                selectedURL.GetComponent<Image>().color = Color.green;

                if (obj.GetURL() != string.Empty)
                {
                    PlayerPrefs.SetString("BaseURL", selectedURL.GetURL());
                }
            }
        }
    }
    #endregion

    #region Other Method
    public void QuitGame()
    {
        Application.Quit();
    }
    #endregion
}
#endif
