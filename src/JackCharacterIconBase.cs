/*
 * Shows one selectable character as an icon with its face and name images, and lets the player
 * confirm that character with the server. Initialize moves the object under teamParent, activates
 * it, loads both textures asynchronously from the character master, and wires the button to a
 * confirmation popup. Confirming sends the select request, and a successful reply returns to the
 * previous scene.
 */
using Donuts.Common;
using UnityEngine;
using UnityEngine.UI;
using NetworkModel;
using Donuts.Network;

public class JackCharacterIconBase : MonoBehaviour
{
    [SerializeField]
    private Transform teamParent;

    [SerializeField]
    private Button button;

    [SerializeField]
    private Image icon;

    [SerializeField]
    private RawImage nameIcon;

    /// <summary>
    /// Write-only, and it toggles only the Button component, so a disabled icon is still drawn but
    /// ignores taps.
    /// </summary>
    public bool IsEnable
    {
        set
        {
            button.enabled = value;
        }
    }

    public void Initialize(long characterId, bool canSelect = true)
    {
        transform.SetParent(teamParent);
        gameObject.SetActive(true);
        transform.SetLocalScale(1f);

        var master = CharacterMaster.GetByPK(characterId);
        ResourceManager.Instance.LoadTexture(master.GetSquareFaceFileName(), t =>
        {
            icon.sprite = t.ToSprite();
        });
        ResourceManager.Instance.LoadTexture(master.GetCharacterNameImageFileName(), t =>
        {
            nameIcon.texture = t;
            nameIcon.SetNativeSize();
        });

        IsEnable = canSelect;
        button.AddTapSE();
        button.onClick.AddListener(() =>
        {
            BasePopUp<JackCharacterDecidePopup>.CreateInstance(popup =>
            {
                // icon.sprite is read when the popup opens, so the popup shows whatever face
                // sprite has loaded by then.
                popup.SetData(icon.sprite, master.CharacterName, () => decideChracterConnection(characterId));
                popup.Show();
            }, PopUpAlphaType.Light);
        });
    }

    /// <summary>
    /// Sends the id as selectCharacterId; on success it goes back a scene without reading the reply
    /// body.
    /// </summary>
    private void decideChracterConnection(long id)
    {
        var req = ApiClient.Instance.MakeRequest<ResJackCharacterSelect>(new StringParam<long>("selectCharacterId", id));
        req.OnSuccess += res =>
        {
            SceneManager.Instance.Back();
        };
        StartCoroutine(req.Connect());
    }
}
