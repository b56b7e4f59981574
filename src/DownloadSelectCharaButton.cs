/*
 * A tap opens the character panel at the index parsed from this GameObject's name; "12" opens
 * index 12.
 */
using UnityEngine;
using UnityEngine.UI;

public class DownloadSelectCharaButton : MonoBehaviour
{
    [SerializeField] DownloadCharaPanel chara;

    void Start()
    {
        GetComponent<Button>().onClick.AddListener(() =>
        {
            chara.SetData(int.Parse(name));
        });
    }
}
