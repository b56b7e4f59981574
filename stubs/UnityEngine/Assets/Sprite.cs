// Stand-in for Unity's UnityEngine.Sprite (engine not available here): a region of a texture with a pivot.
namespace UnityEngine
{
    public sealed class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        // In pixels from the rect's lower-left corner, as Unity gives it.
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; }

        Sprite() { }

        // pivot is normalised (0..1 of the rect), as Unity takes it.
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
        {
            return new Sprite
            {
                texture = texture,
                rect = rect,
                pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height),
                pixelsPerUnit = pixelsPerUnit,
                name = texture != null ? texture.name : "",
            };
        }
    }
}
