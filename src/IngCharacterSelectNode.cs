/*
 * One cell of the character selection grid, showing a character's portrait or locked silhouette,
 * segment frame, selfish-mode blinkers, lesson stats and a row of ornament slot icons. A tap
 * toggles the shared detail panel for the cell's character, and a long tap on an unlocked
 * character loads the character detail scene. SetData may run again on the same node with new
 * data, so slot icons are created once and afterwards only have their states refreshed.
 */
using System.Collections.Generic;
using System.Linq;
using NetworkModel;
using UnityEngine;
using UnityEngine.UI;
using Common = Donuts.Common;

public class IngCharacterSelectNode : LayoutGroupListNode<IngCharacter>
{
    [SerializeField]
    private IngCharacterSelectListManager listManager;

    [SerializeField]
    private Image frame;

    [SerializeField]
    private Sprite[] frameSprites;

    [SerializeField]
    private RawImage characterImage;

    [SerializeField]
    private RawImage silhouetteImage;

    [SerializeField]
    private Material fillMaterial;

    [SerializeField]
    private Outline nameOutline;

    [SerializeField]
    private Color[] nameTextColors;

    [SerializeField]
    private Image[] selfishBlinkers;

    [SerializeField]
    private IngCommonData commonData;

    [SerializeField]
    private GameObject ingStatusParent;

    [SerializeField]
    private Button button;
    
    [SerializeField]
    private LongTapController longTapController;

    [SerializeField]
    private IngCharacterSelectSlotIcon slotIconBase;

    [SerializeField]
    private ScrollRect ornamentScrollRect;
    
    /// <summary>
    /// Clones of slotIconBase; createSlot fills this once per node and UpdateSlot redraws every
    /// entry.
    /// </summary>
    private List<IngCharacterSelectSlotIcon> iconList = new List<IngCharacterSelectSlotIcon>(); 

    private IngCharacter data;

    /// <summary>
    /// Guards createSlot so repeated SetData calls do not add another row of icons.
    /// </summary>
    private bool isInitializeSlot = false;
    
    void Awake()
    {
        button.AddTapSE();
        button.onClick.AddListener(
            () =>
            {
                listManager.DetailPanel.ToggleShow(this.data);
            });
        
        longTapController.OnLongTap.AddListener(() =>
        {
            // Locked characters ignore the long tap.
            if (this.data.isLock) return;
            
            SoundManager.Instance.PlaySE(SE.ButtonTap);
            var loadParam = new CharacterDetailLoadParameter(data.characterId);
            Common.SingletonMonoBehaviour<SceneManager>.Instance.LoadScene(Scene.CharacterDetail, loadParam);
        });
    }

    public override void SetData(IngCharacter data)
    {
        this.data = data;

        // Default
        silhouetteImage.transform.parent.gameObject.SetActive(false);
        characterImage.gameObject.SetActive(false);
        // Taps are disabled on locked cells, so their detail panel cannot be opened.
        button.enabled = !data.isLock;


        // Locked characters use the master's standing illustration drawn as a silhouette; unlocked
        // ones use a three-digit padded name, e.g. characterId 7 gives ing_character_007_s.png.
        var fileName = data.isLock ? data.Master.GetNormalStandingIllustFileName() : string.Format("ing_character_{0:D3}_s.png", data.characterId);
        Common.SingletonMonoBehaviour<ResourceManager>.Instance.LoadTexture(fileName, t =>
        {
            silhouetteImage.transform.parent.gameObject.SetActive(data.isLock);
            characterImage.gameObject.SetActive(data.isLock == false);
            
            if (data.isLock == true)
            {
                silhouetteImage.texture = t;
                silhouetteImage.material = fillMaterial;
                // nameTextColors and frameSprites are indexed by SegmentId, so each needs an entry
                // for every segment ID.
                nameOutline.effectColor = nameTextColors[data.Master.SegmentId];
            }
            else
            {
                characterImage.texture = t;
            }
        });

        // Unlike the images, the frame is set at once, without waiting for a texture load.
        frame.sprite = frameSprites[data.Master.SegmentId];

        createSlot();
        this.UpdateSlot();

        ingStatusParent.SetActive(data.canLesson);

        selfishBlinkers.ForEach(i => i.gameObject.SetActive(data.selfishMode == true));

        // Lesson stats are only filled for characters that can take a lesson; locked ones then
        // have their values replaced by the unknown display.
        if (data.canLesson == false) return;

        this.commonData.SetData(data.ingLevel, data.ingPoint, data.tension);
        if (data.isLock) commonData.ShowUnknownData();
    }

    private void createSlot()
    {
        if (this.isInitializeSlot) return;
        
        // The icon count comes from the server constant MaxOrnamentSlotNum, which is read again on
        // each iteration.
        for (var counter = 0; counter < ServerConstKey.MaxOrnamentSlotNum.GetValue(); counter++)
        {
            var icon = Instantiate(this.slotIconBase);
            // Each clone is parented beside the template so it lays out in the same container.
            icon.transform.SetParent(slotIconBase.transform.parent);
            icon.gameObject.SetActive(true);
            iconList.Add(icon);
        }
        this.isInitializeSlot = true;
    }
    
    public void UpdateSlot()
    {
        var ornamentList = Player.Instance.UserOrnamentList.Where(o => o.characterId == this.data.characterId).ToArray();
        for (var counter = 0;counter < this.iconList.Count;counter++)
        {
            // A slot is unlocked when its index is below data.slot and the character is not
            // locked; e.g. slot 2 with three icons unlocks indices 0 and 1 and shows a lock on
            // index 2.
            var isUnlock = counter < this.data.slot && this.data.isLock == false;
            this.iconList[counter].SetData(ornamentList, counter, isUnlock);
        }
    }

    void OnEnable()
    {
        // After a one-frame wait, ornament scrolling is enabled only when its content is larger
        // than the viewport.
        StartCoroutine(GameUtility.WaitFrame(() => ornamentScrollRect.enabled = ornamentScrollRect.IsContentSizeOverViewPort(), 1));
    }
}
