// Stand-in for the Unity engine (UnityEngine.Transform, RectTransform): keeps the hierarchy, positions, scale,
// rotation as angles only, and rect sizes; draws nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        [NonSerialized]
        internal Transform parent_;
        [NonSerialized]
        internal List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get; set; }
        public Vector3 localScale { get; set; } = new Vector3(1, 1, 1);
        // Rotation is kept as Euler angles only (the DOTween replacement turns it).
        internal Vector3 localEulerAngles;

        public Vector3 position
        {
            // Unlike Unity, the parent's rotation is not applied: the world position is the
            // parent's position plus the local position scaled component by component.
            get { return parent_ == null ? localPosition : parent_.position + Scale(parent_.lossyScale, localPosition); }
            set { localPosition = parent_ == null ? value : Divide(value - parent_.position, parent_.lossyScale); }
        }

        /// <summary>
        /// This is internal in this stub but public in Unity, and it is a plain product of scales
        /// up the hierarchy that ignores rotation.
        /// </summary>
        internal Vector3 lossyScale
        {
            get { return parent_ == null ? localScale : Scale(parent_.lossyScale, localScale); }
        }

        public Transform parent
        {
            get { return parent_; }
        }

        public int childCount
        {
            get { return children.Count; }
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        // A name, or a path of names ("a/b"), among the children, active or not.
        public Transform Find(string n)
        {
            Transform t = this;
            foreach (string part in n.Split('/'))
            {
                t = t.children.Find(c => c.go.objectName == part);
                if (t == null)
                {
                    return null;
                }
            }
            return t;
        }

        public void SetParent(Transform p)
        {
            SetParent(p, true);
        }

        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (ReferenceEquals(p, parent_))
            {
                return;
            }
            Vector3 pos = position;
            Vector3 scale = lossyScale;
            bool was = go.Live;
            Detach();
            parent_ = p;
            if (p != null)
            {
                p.children.Add(this);
                go.prefab = false;
                go.dontDestroy = false;
            }
            else
            {
                Engine.roots.Add(go);
            }
            // Only position and scale are kept here; unlike Unity, the rotation is not adjusted to
            // keep its world value.
            if (worldPositionStays)
            {
                position = pos;
                localScale = p == null ? scale : Divide(scale, p.lossyScale);
            }
            if (was != go.Live)
            {
                Engine.Refresh(go);
            }
        }

        internal void Detach()
        {
            if (parent_ != null)
            {
                parent_.children.Remove(this);
                parent_ = null;
            }
            else
            {
                Engine.roots.Remove(go);
                Engine.prefabs.Remove(go);
            }
        }

        public int GetSiblingIndex()
        {
            return parent_ != null ? parent_.children.IndexOf(this) : Math.Max(0, Engine.roots.IndexOf(go));
        }

        public void SetSiblingIndex(int index)
        {
            if (parent_ != null)
            {
                Move(parent_.children, this, index);
            }
            else if (Engine.roots.Contains(go))
            {
                Move(Engine.roots, go, index);
            }
        }

        public void SetAsFirstSibling()
        {
            SetSiblingIndex(0);
        }

        private static void Move<T>(List<T> list, T item, int index)
        {
            list.Remove(item);
            list.Insert(Math.Max(0, Math.Min(index, list.Count)), item);
        }

        public void Translate(Vector3 translation)
        {
            // This moves along world axes, whereas Unity's Translate defaults to Space.Self and
            // moves along the transform's rotated local axes.
            position = position + translation;
        }

        public void Translate(float x, float y, float z)
        {
            Translate(new Vector3(x, y, z));
        }

        // Puts another transform (a RectTransform) in this one's place, as AddComponent<RectTransform>() does.
        internal void ReplaceWith(Transform t)
        {
            t.go = go;
            t.localPosition = localPosition;
            t.localScale = localScale;
            t.localEulerAngles = localEulerAngles;
            t.parent_ = parent_;
            if (parent_ != null)
            {
                parent_.children[parent_.children.IndexOf(this)] = t;
            }
            t.children = children;
            foreach (Transform child in children)
            {
                child.parent_ = t;
            }
            go.components[go.components.IndexOf(this)] = t;
            go.transform_ = t;
            destroyed = true;
        }

        private static Vector3 Scale(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
        }

        private static Vector3 Divide(Vector3 a, Vector3 b)
        {
            return new Vector3(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z);
        }
    }

    public sealed class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; }

        // Anchors and pivot at the centre: the anchored position is the local position.
        public Vector2 anchoredPosition
        {
            get { return new Vector2(localPosition.x, localPosition.y); }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }

        public Rect rect
        {
            get { return new Rect(-sizeDelta.x / 2, -sizeDelta.y / 2, sizeDelta.x, sizeDelta.y); }
        }
    }
}
