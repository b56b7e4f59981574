// Stand-in for Unity's UnityEngine.UI.Graphic and VertexHelper (engine not available here): colour, material and a
// mesh built in memory; nothing is drawn.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        private static Material s_DefaultUI;
        private Color m_Color = Color.white;
        private Material m_Material;
        private CanvasRenderer m_CanvasRenderer;
        private VertexHelper m_VertexHelper;

        public static Material defaultGraphicMaterial
        {
            get { if (s_DefaultUI == null) s_DefaultUI = new Material(Shader.Find("UI/Default")); return s_DefaultUI; }
        }

        public virtual Color color
        {
            get { return m_Color; }
            // The mesh is rebuilt on every assignment, even of the same colour; Unity marks it
            // dirty only when the colour changes.
            set { m_Color = value; SetVerticesDirty(); }
        }

        // As in the engine, an unset material reads as the shared default UI material.
        public virtual Material material
        {
            get { return m_Material != null ? m_Material : defaultGraphicMaterial; }
            set { m_Material = value; }
        }

        public bool raycastTarget { get; set; } = true;

        public RectTransform rectTransform { get { return transform as RectTransform; } }

        public CanvasRenderer canvasRenderer
        {
            get
            {
                if (m_CanvasRenderer == null)
                {
                    m_CanvasRenderer = GetComponent<CanvasRenderer>();
                    if (m_CanvasRenderer == null) m_CanvasRenderer = gameObject.AddComponent<CanvasRenderer>();
                }
                return m_CanvasRenderer;
            }
        }

        // Rebuilds the mesh at once (the engine defers it to the canvas update).
        public virtual void SetVerticesDirty()
        {
            if (m_VertexHelper == null) m_VertexHelper = new VertexHelper();
            OnPopulateMesh(m_VertexHelper);
        }

        // Fades finish at once: the end value is set immediately.
        public virtual void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha)
        {
            var c = useAlpha ? targetColor : new Color(targetColor.r, targetColor.g, targetColor.b, canvasRenderer.GetColor().a);
            canvasRenderer.SetColor(c);
        }

        public virtual void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
        {
            // Also instant: the duration and time-scale arguments are ignored, where Unity tweens
            // the alpha over the given time.
            canvasRenderer.SetAlpha(alpha);
        }

        // One quad covering the rect in the graphic's colour.
        protected virtual void OnPopulateMesh(VertexHelper vh)
        {
            var r = rectTransform != null ? rectTransform.rect : new Rect(0, 0, 0, 0);
            vh.Clear();
            vh.AddVert(new Vector3(r.x, r.y, 0), color, new Vector2(0, 0));
            vh.AddVert(new Vector3(r.x, r.y + r.height, 0), color, new Vector2(0, 1));
            vh.AddVert(new Vector3(r.x + r.width, r.y + r.height, 0), color, new Vector2(1, 1));
            vh.AddVert(new Vector3(r.x + r.width, r.y, 0), color, new Vector2(1, 0));
            vh.AddTriangle(0, 1, 2);
            vh.AddTriangle(2, 3, 0);
        }
    }

    public class VertexHelper
    {
        private readonly List<Vector3> m_Positions = new List<Vector3>();
        private readonly List<Color> m_Colors = new List<Color>();
        private readonly List<Vector2> m_Uv0s = new List<Vector2>();
        private readonly List<int> m_Indices = new List<int>();

        public void Clear()
        {
            m_Positions.Clear();
            m_Colors.Clear();
            m_Uv0s.Clear();
            m_Indices.Clear();
        }

        public void AddVert(Vector3 position, Color color, Vector2 uv0)
        {
            m_Positions.Add(position);
            m_Colors.Add(color);
            m_Uv0s.Add(uv0);
        }

        public void AddTriangle(int idx0, int idx1, int idx2)
        {
            m_Indices.Add(idx0);
            m_Indices.Add(idx1);
            m_Indices.Add(idx2);
        }
    }
}
