// Stand-in for Unity's UnityEngine.UI.Image and RawImage (engine not available here): hold a sprite or texture; nothing is drawn.
namespace UnityEngine.UI
{
    public class Image : Graphic
    {
        public enum Type { Simple, Sliced, Tiled, Filled }

        private Sprite m_OverrideSprite;
        private float m_FillAmount = 1f;

        public Sprite sprite { get; set; }

        // Reads the sprite shown: the override when set, else the sprite.
        public Sprite overrideSprite
        {
            get { return m_OverrideSprite != null ? m_OverrideSprite : sprite; }
            set { m_OverrideSprite = value; }
        }

        public Type type { get; set; }

        public float fillAmount
        {
            get { return m_FillAmount; }
            set { m_FillAmount = Mathf.Clamp01(value); }
        }

        public void SetNativeSize()
        {
            var s = overrideSprite;
            if (s == null || rectTransform == null) return;
            rectTransform.sizeDelta = new Vector2(s.rect.width, s.rect.height);
        }
    }

    public class RawImage : Graphic
    {
        public Texture texture { get; set; }

        public void SetNativeSize()
        {
            if (texture == null || rectTransform == null) return;
            rectTransform.sizeDelta = new Vector2(texture.width, texture.height);
        }
    }
}
