/*
 * Builds the character selection grid from a server-supplied character list and keeps it filtered,
 * sorted and in step with ornament attachments. MakeList stores the unfiltered list, restores the
 * saved sort order and filter segment, and wires the sort box, filter, attach-all menu and
 * detach-all button so that sort and filter changes end in reload. reload rebuilds the visible
 * datas from originalDatas, so MakeList must set originalDatas before any reload runs. Node slot
 * icons are refreshed after every reload and after each attach-all or detach-all.
 */
using System.Collections.Generic;
using System.Linq;
using Donuts.Network;
using NetworkModel;
using UnityEngine;
using UnityEngine.UI;
using Common = Donuts.Common;

public class IngCharacterSelectListManager : GridListManager<IngCharacterSelectNode, IngCharacter>
{
    [SerializeField]
    private Button attachAllOrnament;

    [SerializeField]
    private AttachAllOrnamentsMenu attachAllMenu;

    [SerializeField]
    private Button detachAllOrnament;

    [SerializeField]
    private IngCharacterSelectDetailPanel detailPanel;

    public IngCharacterSelectDetailPanel DetailPanel
    {
        get
        {
            return detailPanel;
        }
    }

    [SerializeField]
    private RectTransform frameRectTrans;

    [SerializeField]
    private ComboBox order;

    [SerializeField]
    private IngCharacterSelectFilter filter;

    /// <summary>
    /// Unfiltered list from MakeList; each reload derives datas from it again, so a character
    /// dropped by one filter can come back under another.
    /// </summary>
    private List<IngCharacter> originalDatas;

    public void MakeList(List<IngCharacter> data)
    {
        this.originalDatas = data;
        this.detailPanel.Initialize();

        // The key starts with the LoadingScene value, so each scene keeps its own saved sort
        // order; 59 is the fallback when nothing has been saved yet.
        var sortSaveKey = Common.SingletonMonoBehaviour<SceneManager>.Instance.LoadingScene.ToString() + SaveKey.CharacterSelectFilter;
        var saveValue = SaveManager.GetInt(sortSaveKey, 59);

        this.order.Initialize(ComboCategory.CharacterOrder, (ComboType)saveValue);

        // Each new sort choice is written and saved at once, then the list is rebuilt with it.
        this.order.OnItemChange += item =>
        {
            SaveManager.SetInt(sortSaveKey, (int)item.Type);
            SaveManager.Save();

            this.reload();
        };

        // The filter segment is read from the player's session, falling back to Nanastar when none
        // is stored.
        var segment = Player.Instance.GetSession<IngCharacterSelectFilter.Segment>(SessionKey.IngCharacterSelectFilter, IngCharacterSelectFilter.Segment.Nanastar);
        this.filter.Initialize(segment);
        this.filter.OnChange += () =>
        {
            // The detail panel is hidden before the rebuild, because the new filter may remove the
            // character it shows.
            this.DetailPanel.Hide();
            this.reload();
        };

        // Maps each characterId to its slot value for the attach-all menu; a repeated characterId
        // in data makes Dictionary.Add throw.
        var characterIdOnSlotPositionDictionary = new Dictionary<long, long>();
        foreach (var character in data)
        {
            characterIdOnSlotPositionDictionary.Add(character.characterId, character.slot);
        }
        attachAllMenu.SetData(characterIdOnSlotPositionDictionary);
        // After an attach-all, the nodes and the detail panel redraw their ornament state.
        attachAllMenu.OnAttachAll += _ =>
        {
            this.UpdateAllSlot();
            this.detailPanel.UpdateOrnamentData();
        };

        attachAllOrnament.AddTapSE();
        attachAllOrnament.onClick.AddListener(attachAllMenu.Show);
        detachAllOrnament.AddTapSE();
        detachAllOrnament.onClick.AddListener(() =>
        {
            // Detaching is only requested from the OK button; Cancel passes a null action and
            // simply closes the popup.
            BasePopUp<LegoPopup>.CreateInstance(popup =>
                {
                    popup.UpdateTitle(MessageID.ButtonLabelConfirm);
                    popup.AddText(MessageID.OrnamentDetachAllConfirm);
                    popup.AddButton(MessageID.ButtonLabelOK, () => this.connectDetachAllOrnament(), SE.ButtonTap);
                    popup.AddButton(MessageID.ButtonLabelCancel, null, SE.ButtonCancel);
                },
                PopUpAlphaType.Light);
        });

        // The base receives the unfiltered list; filtering and sorting are done in reload.
        base.MakeList(this.originalDatas);
    }

    public void UpdateAllSlot()
    {
        nodes.ForEach(n => n.UpdateSlot());
    }

    protected override void reload()
    {
        // Filtering runs on originalDatas each time, never on the previous result, so filters do
        // not stack.
        this.datas = filter.GetFilteredDataList(this.originalDatas);
        // Sorts in place with the comparison belonging to the combo box's current item.
        this.datas.Sort(this.order.Item.GetCharacterOrder());

        // Attach-all targets are limited to unlocked characters in the current filtered list.
        attachAllMenu.UpdateTargets(datas.Where(d => !d.isLock).Select(d => d.characterId).ToArray());

        base.reload();
        // Runs after base.reload so the frame's height is added on top of the content size the
        // base has just set.
        scrollRect.content.AddSizeDeltaY(frameRectTrans.sizeDelta.y);
        UpdateAllSlot();
    }

    private void connectDetachAllOrnament()
    {
        // Only ornaments on characters in the current filtered list are collected, so characters
        // hidden by the filter keep theirs.
        var detachIds = Player.Instance.UserOrnamentList.Where(o => this.datas.Any(d => d.characterId == o.characterId))
            .Select(d => d.userOrnamentId)
            .ToArray();
        
        // With nothing attached, a message is shown and no request is sent.
        if(detachIds.Length <= 0)
        {
            SimplePopup.OkMessageWindow(MessageID.OrnamentNoAttachingCharacter);
            return;
        }
        
        var request = ApiClient.Instance.MakeRequest<ResIngCharacterOrnamentTakeoffSetbundle>(new ListParam<long>("userOrnamentIds", detachIds));
        request.OnSuccess += _ =>
        {
            // Keeps only IDs still present in the player's ornament list when the response
            // arrives.
            var detachOrnamentIds = Player.Instance.UserOrnamentList.Where(o => detachIds.Any(id => o.userOrnamentId == id))
                .Select(o => o.userOrnamentId)
                .ToArray();

            Player.Instance.DetachOrnaments(detachOrnamentIds);
            
            // Broken ornaments are removed from the player's inventory; a null or empty list skips
            // this step.
            if (_.brokenOrnamentList != null && _.brokenOrnamentList.Length > 0)
            {
                Player.Instance.RemoveOrnaments(_.brokenOrnamentList.Select(o => o.brokenOrnament).ToArray());
            }

            this.UpdateAllSlot();
            this.DetailPanel.UpdateOrnamentData();
        };
        
        StartCoroutine(request.Connect());
    }
}
