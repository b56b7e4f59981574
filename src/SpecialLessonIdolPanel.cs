/*
 * Panel showing one side of a special lesson, either the base or the partner, chosen by the
 * serialized type. Initialize wires a tap to the matching selection scene. With a card it fills
 * name, level, stats and the exp gauge and queues the card texture load. Without a card it hides
 * the card image.
 */
using UnityEngine;
using UnityEngine.UI;
using Donuts;
using Donuts.Common;
using Donuts.Network;
using NetworkModel;

public class SpecialLessonIdolPanel : LessonPanelBase
{
    #region events

    private enum Type { Base, Partner }

    /// <summary>
    /// Set in the inspector and decides which selection scene a tap opens.
    /// </summary>
    [SerializeField] private Type type = Type.Base;

    [SerializeField] private RawImage card = null;
    [SerializeField] private Text cardName = null;
    [SerializeField] private Text level = null;
    [SerializeField] private Text hp = null;
    [SerializeField] private Text attack = null;
    [SerializeField] private Image expGauge = null;

    #endregion

    public Button Button { get { return button; } }
    public Image NoCard { get { return noCard; } }

	public void Initialize(TaskQueue queue, UserCard userCard)
	{
		setTapAction(() =>
		{
		   // Base panels open the base selection scene, and partner panels open the partner
		   // selection scene.
		   Scene scene = (type == Type.Base) ? Scene.SpecialLessonBaseSelect : Scene.SpecialLessonPartnerSelect;
		   SceneManager.Instance.LoadScene(scene, null, true);
		});

        if (userCard != null)
		{
			cardName.text = userCard.Master.CardName;
			level.text    = string.Concat(userCard.level, "/", userCard.LevelMax);
			hp.text       = userCard.hp.ToString();
			attack.text   = userCard.atk.ToString();

            // Exp progress scales the gauge horizontally, e.g. 0.5 draws it at half width.
            expGauge.transform.SetLocalScaleX(userCard.GetExpProgress());

            // The texture is assigned when the queued load completes, not during this call.
            queue.EnqueueLoadTexture(userCard.Master.GetCardFileName(), t => card.texture = t);
            noCard.gameObject.SetActive(false);
        }
        else
        {
            // With no card the card image is hidden and the no-card graphic is left as it is.
            card.gameObject.SetActive(false);
	    }
	}
}
