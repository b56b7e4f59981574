/*
 * Wraps a user ornament for the selection grid. It holds the character being equipped, the
 * ornament already in the target slot, that slot's position and the owning list manager, which the
 * node uses to read the mode and report changes.
 */
using NetworkModel;

public class OrnamentListData
{
    public OrnamentListData(UserOrnament data, OrnamentSelectListManager listManager)
    {
        this.Data       = data;
        this.ListManager = listManager;

        // With no target, character 0 and -1 mark "no slot ornament" and "no slot"; connectAttach
        // skips detaching when SlotUserOrnamentId is -1.
        this.TargetCharacterId = 0;
        this.SlotUserOrnamentId = -1;
        this.SlotPos = -1;
    }

    public OrnamentListData(UserOrnament data, long targetCharacterId, long slotUserOrnamentId, long slotPos, OrnamentSelectListManager listManager)
    {
        this.Data       = data;

        this.TargetCharacterId  = targetCharacterId;
        this.SlotUserOrnamentId = slotUserOrnamentId;
        this.SlotPos = slotPos;
        this.ListManager = listManager;
    }

    public bool IsSelected { get; set; }

    public UserOrnament Data { get; private set; }

    public long TargetCharacterId { get; private set; }

    public long SlotUserOrnamentId { get; private set; }

    public long SlotPos { get; private set; }

    public OrnamentSelectListManager ListManager { get; private set; }

    public bool CanSelectForSelling()
    {
        // Only ornaments not attached to a character (characterId 0 or less) can be picked for
        // selling.
        return this.Data.characterId <= 0;
    }
}
