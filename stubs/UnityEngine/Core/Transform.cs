// Stand-in for Unity's UnityEngine.Transform and RectTransform (engine not available here): the parent/child tree with
// local position/rotation/scale; world values are composed through the parents (plain TRS math, nothing is drawn).
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        Vector3 localPos;
        Quaternion localRot = Quaternion.identity;
        Vector3 localScl = new Vector3(1f, 1f, 1f);

        internal Transform() { }

        public Vector3 localPosition { get { return localPos; } set { localPos = value; } }
        public Quaternion localRotation { get { return localRot; } set { localRot = value; } }
        public Vector3 localScale { get { return localScl; } set { localScl = value; } }

        public Vector3 position
        {
            get { return parentTransform is null ? localPos : parentTransform.TransformPoint(localPos); }
            set { localPos = parentTransform is null ? value : parentTransform.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return parentTransform is null ? localRot : parentTransform.rotation * localRot; }
            set { localRot = parentTransform is null ? value : Inverse(parentTransform.rotation) * value; }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        public Vector3 localEulerAngles
        {
            get { return localRot.eulerAngles; }
            set { localRot = Quaternion.Euler(value); }
        }

        /// <summary>
        /// lossyScale is internal in this stub, while Unity's Transform exposes it publicly.
        /// </summary>
        internal Vector3 lossyScale
        {
            get
            {
                Vector3 p = parentTransform is null ? new Vector3(1f, 1f, 1f) : parentTransform.lossyScale;
                return new Vector3(p.x * localScl.x, p.y * localScl.y, p.z * localScl.z);
            }
        }

        // Moves along the object's own axes (Space.Self), as Unity's one-argument Translate does.
        public void Translate(Vector3 translation) => position = position + rotation * translation;

        /// <summary>
        /// TransformPoint and InverseTransformPoint are internal in this stub, while Unity's
        /// Transform makes both public.
        /// </summary>
        internal Vector3 TransformPoint(Vector3 p)
        {
            Vector3 inParent = localPos + localRot * new Vector3(p.x * localScl.x, p.y * localScl.y, p.z * localScl.z);
            return parentTransform is null ? inParent : parentTransform.TransformPoint(inParent);
        }

        internal Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 inParent = parentTransform is null ? p : parentTransform.InverseTransformPoint(p);
            Vector3 v = Inverse(localRot) * (inParent - localPos);
            return new Vector3(Div(v.x, localScl.x), Div(v.y, localScl.y), Div(v.z, localScl.z));
        }

        static float Div(float a, float b) => b == 0f ? 0f : a / b;

        static Quaternion Inverse(Quaternion q)
        {
            float n = q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w;
            if (n == 0f) return Quaternion.identity;
            return new Quaternion(-q.x / n, -q.y / n, -q.z / n, q.w / n);
        }

        public Transform parent
        {
            get { return parentTransform; }
            // Setting parent on a RectTransform logs no warning in this stub, while Unity warns
            // and suggests SetParent with worldPositionStays false.
            set { SetParent(value, true); }
        }

        /// <summary>
        /// root is internal in this stub, while Unity's Transform.root is public.
        /// </summary>
        internal Transform root => parentTransform is null ? this : parentTransform.root;

        public void SetParent(Transform p) => SetParent(p, true);

        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (ReferenceEquals(p, parentTransform)) return;
            for (Transform t = p; !(t is null); t = t.parentTransform)
            {
                if (ReferenceEquals(t, this))
                {
                    Debug.LogError("SetParent: '" + name + "' cannot become a child of itself or of its own child.");
                    return;
                }
            }
            Vector3 worldPos = position, worldScale = lossyScale;
            Quaternion worldRot = rotation;
            int oldScene = gameObject.SceneHandle;
            EnginePlayer.ChangeHierarchy(this, () =>
            {
                parentTransform?.children.Remove(this);
                parentTransform = p;
                p?.children.Add(this);
                if (p is null) gameObject.sceneHandle = oldScene;
            });
            if (worldPositionStays)
            {
                rotation = worldRot;
                position = worldPos;
                Vector3 ps = p is null ? new Vector3(1f, 1f, 1f) : p.lossyScale;
                localScl = new Vector3(Div(worldScale.x, ps.x), Div(worldScale.y, ps.y), Div(worldScale.z, ps.z));
            }
        }

        public int childCount => children.Count;

        public Transform GetChild(int index)
        {
            // Unwritten content holds the children asked for by index too: blank ones, as Find gives.
            while (gameObject.isPlaceholder && index >= children.Count) EnginePlayer.BlankChild(this, "Child" + children.Count);
            // On a written object an index out of range throws List's ArgumentOutOfRangeException,
            // unlike Unity, which throws a UnityException.
            return children[index];
        }

        // Blank areas (unwritten content) don't count: written siblings (a layout's nodes) keep their order from 0.
        public int GetSiblingIndex() => parentTransform is null ? 0 : parentTransform.children.TakeWhile(c => c != this).Count(c => !c.gameObject.isArea);

        public void SetAsFirstSibling() => MoveSibling(0);

        public void SetAsLastSibling() => MoveSibling(int.MaxValue);

        void MoveSibling(int index)
        {
            // A root transform is left where it is in this stub, while Unity reorders it among the
            // scene's root objects.
            if (parentTransform is null) return;
            List<Transform> list = parentTransform.children;
            list.Remove(this);
            list.Insert(System.Math.Min(index, list.Count), this);
        }

        // A child by name, or a descendant by path "a/b/c"; inactive children are found too.
        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                if (part.Length == 0) continue;
                Transform next = null;
                foreach (Transform c in t.children)
                {
                    if (c.name == part) { next = c; break; }
                }
                // Unwritten content: a blank reference sits in a blank area of its own (EnginePlayer.FillPlaceholders),
                // so it is looked for there too; else a blank child stands for the one asked.
                if (next is null && t.gameObject.isPlaceholder)
                {
                    foreach (Transform area in t.children)
                        if (area.gameObject.isPlaceholder && next is null)
                            foreach (Transform c in area.children)
                                if (c.name == part) { next = c; break; }
                    if (next is null) next = EnginePlayer.BlankChild(t, part);
                }
                if (next is null) return null;
                t = next;
            }
            return t;
        }

        public Transform FindChild(string path) => Find(path);

        // Walks the children live by index, as Unity's enumerator does.
        public IEnumerator GetEnumerator()
        {
            for (int i = 0; i < children.Count; i++) yield return children[i];
        }

        internal virtual void CopyFrom(Transform other)
        {
            localPos = other.localPos;
            localRot = other.localRot;
            localScl = other.localScl;
        }
    }

    public sealed class RectTransform : Transform
    {
        Vector2 min = new Vector2(0.5f, 0.5f), max = new Vector2(0.5f, 0.5f), pivotPoint = new Vector2(0.5f, 0.5f);
        Vector2 size = new Vector2(100f, 100f);

        internal RectTransform() { }

        public Vector2 anchorMin { get { return min; } set { min = value; } }
        public Vector2 anchorMax { get { return max; } set { max = value; } }
        public Vector2 pivot { get { return pivotPoint; } set { pivotPoint = value; } }
        public Vector2 sizeDelta { get { return size; } set { size = value; } }

        // The pivot's offset from the anchor reference point inside the parent's rect.
        public Vector2 anchoredPosition
        {
            get { Vector2 r = AnchorReference(); return new Vector2(localPosition.x - r.x, localPosition.y - r.y); }
            set { Vector2 r = AnchorReference(); localPosition = new Vector3(value.x + r.x, value.y + r.y, localPosition.z); }
        }

        public Vector3 anchoredPosition3D
        {
            get { Vector2 a = anchoredPosition; return new Vector3(a.x, a.y, localPosition.z); }
            set { anchoredPosition = new Vector2(value.x, value.y); localPosition = new Vector3(localPosition.x, localPosition.y, value.z); }
        }

        // Size = sizeDelta plus the anchors' share of the parent's size; origin at -pivot * size.
        public Rect rect
        {
            get
            {
                Vector2 ps = ParentSize();
                float w = size.x + (max.x - min.x) * ps.x, h = size.y + (max.y - min.y) * ps.y;
                return new Rect(-pivotPoint.x * w, -pivotPoint.y * h, w, h);
            }
        }

        Vector2 ParentSize()
        {
            if (!(parent is RectTransform p)) return new Vector2(0f, 0f);
            Rect r = p.rect;
            return new Vector2(r.width, r.height);
        }

        Vector2 AnchorReference()
        {
            if (!(parent is RectTransform p)) return new Vector2(0f, 0f);
            Rect r = p.rect;
            return new Vector2(r.x + r.width * (min.x + (max.x - min.x) * pivotPoint.x),
                               r.y + r.height * (min.y + (max.y - min.y) * pivotPoint.y));
        }

        internal override void CopyFrom(Transform other)
        {
            base.CopyFrom(other);
            if (other is RectTransform o)
            {
                min = o.min; max = o.max; pivotPoint = o.pivotPoint; size = o.size;
            }
        }
    }
}
