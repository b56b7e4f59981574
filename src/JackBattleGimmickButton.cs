/*
 * Opens the battle gimmick menu popup when the button is tapped, seeded with the current attack
 * and HP gimmick IDs. On decide, it stores the chosen IDs, shows the matching item icons, passes
 * their effect values to the player panel through UpdatePowerUp and hides the popup. On cancel, it
 * only hides the popup.
 */
using UnityEngine;
using UnityEngine.UI;

public class JackBattleGimmickButton : MonoBehaviour
{
    [SerializeField] private Button button;
    [SerializeField] private Image atkItemImage;
    [SerializeField] private Image hpItemImage;
    [SerializeField] private Sprite[] gimmickSprites;
    [SerializeField] private JackPlayerPanel playerPanel;

    public int AtkGimmickId { get; private set; }
    public int HpGimmickId { get; private set; }

    public void Initialize()
    {
        button.AddTapSE();
        button.onClick.AddListener(() =>
        {
            BasePopUp<JackBattleGimmickMenuPopup>.CreateInstance(
                popup =>
                {
                    var manager = popup.GetComponentInChildren<JackBattleGimmickMenuManager>();
                    manager.Initialize(AtkGimmickId, HpGimmickId, (atkId, hpId) =>
                    {
                        AtkGimmickId = atkId;
                        HpGimmickId = hpId;
                        var atk = 0;
                        var hp = 0;
                        // Both icons are hidden first so that a slot set back to none (0) does not
                        // keep its old icon. Each icon is shown again, and its boost set, only
                        // when its ID is non-zero. The sprite is picked by the record's GimmickId.
                        atkItemImage.gameObject.SetActive(false);
                        hpItemImage.gameObject.SetActive(false);
                        var task = new TaskQueue();
                        if (atkId != 0)
                        {
                            JackBattleGimmickMaster master = JackBattleGimmickMaster.GetByPK(atkId);
                            atk = master.EffectValue;
                            atkItemImage.sprite = gimmickSprites[master.GimmickId];
                            atkItemImage.gameObject.SetActive(true);
                        }
                        if (hpId != 0)
                        {
                            JackBattleGimmickMaster master = JackBattleGimmickMaster.GetByPK(hpId);
                            hp = master.EffectValue;
                            hpItemImage.sprite = gimmickSprites[master.GimmickId];
                            hpItemImage.gameObject.SetActive(true);
                        }
                        playerPanel.UpdatePowerUp(atk, hp);
                        task.Enqueue(popup.Hide);
                        task.Start();
                    }, popup.Hide);
                    popup.Show();
                },
                PopUpAlphaType.Light);
        });
    }
}
