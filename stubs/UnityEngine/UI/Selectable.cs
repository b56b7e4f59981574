// Stand-in for Unity's UnityEngine.UI.Selectable, ColorBlock and SpriteState (engine not available here): the
// interactable state and its transitions (tint on the canvas renderer, sprite swap on the image).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        public enum Transition { None, ColorTint, SpriteSwap, Animation }
        protected enum SelectionState { Normal, Highlighted, Pressed, Disabled }

        [SerializeField] private bool m_Interactable = true;
        private bool m_IsPointerDown;
        private Graphic m_TargetGraphic;

        public Transition transition { get; set; } = Transition.ColorTint;
        public ColorBlock colors { get; set; } = ColorBlock.defaultColorBlock;
        public SpriteState spriteState { get; set; }

        public bool interactable
        {
            get { return m_Interactable; }
            set
            {
                if (m_Interactable == value) return;
                m_Interactable = value;
                if (!value) m_IsPointerDown = false;
                DoStateTransition(currentSelectionState, false);
            }
        }

        // Unset, it is the graphic on the same object, as the engine's editor sets it when the component is added.
        public Graphic targetGraphic
        {
            get { if (m_TargetGraphic == null) m_TargetGraphic = GetComponent<Graphic>(); return m_TargetGraphic; }
            set { m_TargetGraphic = value; }
        }

        public Image image
        {
            get { return targetGraphic as Image; }
            set { targetGraphic = value; }
        }

        public virtual bool IsInteractable() { return m_Interactable; }

        protected SelectionState currentSelectionState
        {
            get
            {
                if (!IsInteractable()) return SelectionState.Disabled;
                // Highlighted never results here because the stub has no pointer-enter handling,
                // while Unity highlights a hovered control.
                return m_IsPointerDown ? SelectionState.Pressed : SelectionState.Normal;
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            DoStateTransition(currentSelectionState, true);
        }

        protected virtual void DoStateTransition(SelectionState state, bool instant)
        {
            var graphic = targetGraphic;
            // Animation and None leave the look as it is; Unity's Animation transition sets
            // triggers on the object's Animator.
            switch (transition)
            {
                case Transition.ColorTint:
                    if (graphic == null) return;
                    var c = colors;
                    var tint = state == SelectionState.Disabled ? c.disabledColor
                        : state == SelectionState.Pressed ? c.pressedColor
                        : state == SelectionState.Highlighted ? c.highlightedColor : c.normalColor;
                    graphic.CrossFadeColor(tint * c.colorMultiplier, instant ? 0f : c.fadeDuration, true, true);
                    break;
                case Transition.SpriteSwap:
                    var img = image;
                    if (img == null) return;
                    var s = spriteState;
                    img.overrideSprite = state == SelectionState.Disabled ? s.disabledSprite
                        : state == SelectionState.Pressed ? s.pressedSprite
                        : state == SelectionState.Highlighted ? s.highlightedSprite : null;
                    break;
            }
        }

        public virtual void OnPointerDown(PointerEventData eventData)
        {
            // Any pointer button presses here; Unity reacts only to the left button and also
            // selects the object in the event system.
            if (!IsActive() || !IsInteractable()) return;
            m_IsPointerDown = true;
            DoStateTransition(currentSelectionState, false);
        }

        public virtual void OnPointerUp(PointerEventData eventData)
        {
            m_IsPointerDown = false;
            DoStateTransition(currentSelectionState, false);
        }

        public virtual void OnDeselect(BaseEventData eventData)
        {
            m_IsPointerDown = false;
            DoStateTransition(currentSelectionState, false);
        }
    }

    public struct ColorBlock
    {
        public Color normalColor { get; set; }
        public Color highlightedColor { get; set; }
        public Color pressedColor { get; set; }
        public Color disabledColor { get; set; }
        public float colorMultiplier { get; set; }
        public float fadeDuration { get; set; }

        public static ColorBlock defaultColorBlock
        {
            get
            {
                return new ColorBlock
                {
                    normalColor = new Color(1f, 1f, 1f, 1f),
                    highlightedColor = new Color(245f / 255f, 245f / 255f, 245f / 255f, 1f),
                    pressedColor = new Color(200f / 255f, 200f / 255f, 200f / 255f, 1f),
                    disabledColor = new Color(200f / 255f, 200f / 255f, 200f / 255f, 128f / 255f),
                    colorMultiplier = 1f,
                    fadeDuration = 0.1f,
                };
            }
        }
    }

    public struct SpriteState
    {
        public Sprite highlightedSprite { get; set; }
        public Sprite pressedSprite { get; set; }
        public Sprite disabledSprite { get; set; }
    }
}
