/*
 * Holds an inspector-assigned URL input field and save button; Start has an empty body, so nothing
 * here reads them.
 */
using UnityEngine;
using Mellarix.Models;
using Mellarix.Network;
using UnityEngine.UI;
using Entity = Mellarix.Models;
using UnityEngine.SceneManagement;

public class DebugPanelServer : MonoBehaviour
{
    [SerializeField]
    private InputField url;
    [SerializeField]
    private Button save;
    
    private void Start()
    {
    }
}
