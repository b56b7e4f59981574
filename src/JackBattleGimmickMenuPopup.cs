/// <summary>
/// Popup hosting the gimmick menu; its initialize calls setCloseButton(false).
/// </summary>
public class JackBattleGimmickMenuPopup : FlatPopup<JackBattleGimmickMenuPopup>
{
    protected override void initialize()
    {
        setCloseButton(false);
    }
}
