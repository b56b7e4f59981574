// Stand-in for Unity's UnityEngine.Renderer, MeshRenderer, SpriteRenderer and ParticleSystemRenderer (engine not
// available here): draw settings kept as data; nothing is drawn.
namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        public int sortingOrder { get; set; }
    }

    public class MeshRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
    }

    public class ParticleSystemRenderer : Renderer { }
}
