// Stand-in for Unity's UnityEngine.UI.ScrollRect (engine not available here): drags move the content, a released
// drag keeps its speed and slows down each frame (inertia); scrollbars follow the position.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public class ScrollRectEvent : UnityEvent<Vector2> { }

        private const float DecelerationRate = 0.135f;
        private bool m_Dragging;

        // Serialized, as the engine's are: a written scroll view holds its content and viewport.
        [SerializeField] private RectTransform m_Content;
        [SerializeField] private RectTransform m_Viewport;

        public RectTransform content { get => m_Content; set => m_Content = value; }
        public RectTransform viewport { get => m_Viewport; set => m_Viewport = value; }
        public bool horizontal { get; set; } = true;
        public bool vertical { get; set; } = true;
        public Scrollbar horizontalScrollbar { get; set; }
        public Scrollbar verticalScrollbar { get; set; }
        public Vector2 velocity { get; set; }
        public ScrollRectEvent onValueChanged { get; set; } = new ScrollRectEvent();

        public void StopMovement() { velocity = Vector2.zero; }

        public virtual void OnBeginDrag(PointerEventData eventData)
        {
            if (!IsActive()) return;
            m_Dragging = true;
            velocity = Vector2.zero;
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
            if (!m_Dragging || !IsActive() || content == null) return;
            var delta = new Vector2(horizontal ? eventData.delta.x : 0f, vertical ? eventData.delta.y : 0f);
            if (Time.deltaTime > 0f) velocity = delta * (1f / Time.deltaTime);
            Move(delta);
        }

        public virtual void OnEndDrag(PointerEventData eventData)
        {
            m_Dragging = false;
        }

        protected virtual void LateUpdate()
        {
            if (m_Dragging || content == null || velocity == Vector2.zero) return;
            float dt = Time.deltaTime;
            if (dt <= 0f) return;
            velocity = velocity * Mathf.Pow(DecelerationRate, dt);
            if (velocity.sqrMagnitude < 1f) velocity = Vector2.zero;
            Move(velocity * dt);
        }

        private void Move(Vector2 delta)
        {
            content.anchoredPosition = content.anchoredPosition + delta;
            var n = NormalizedPosition();
            if (horizontalScrollbar != null) horizontalScrollbar.value = n.x;
            if (verticalScrollbar != null) verticalScrollbar.value = n.y;
            onValueChanged.Invoke(n);
        }

        // 0..1 on each axis: left edge is x 0, top edge is y 1 (content anchored at the top left of the view).
        private Vector2 NormalizedPosition()
        {
            var view = viewport != null ? viewport : transform as RectTransform;
            float viewW = view != null ? view.rect.width : 0f, viewH = view != null ? view.rect.height : 0f;
            float overW = content.rect.width - viewW, overH = content.rect.height - viewH;
            float x = overW > 0f ? Mathf.Clamp01(-content.anchoredPosition.x / overW) : 0f;
            float y = overH > 0f ? 1f - Mathf.Clamp01(content.anchoredPosition.y / overH) : 0f;
            return new Vector2(x, y);
        }
    }
}
