// Stand-in for UnityEngine's Transform and RectTransform: parent and children, positions through
// the parents' translation and scale (no rotation), scales and euler angles.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// A stored value only: nothing here turns it into a rotation, unlike Unity, where setting it
    /// rotates the transform and its children.
    /// </summary>
    public class Transform : Component, IEnumerable
    {
        private Transform _parent;
        internal readonly List<Transform> _children = new List<Transform>();
        private Vector3 _localPosition;
        private Vector3 _localScale = Vector3.one;

        public Vector3 localPosition { get => _localPosition; set => _localPosition = value; }
        public Vector3 localScale { get => _localScale; set => _localScale = value; }
        public Vector3 eulerAngles { get; set; }

        public Vector3 lossyScale => _parent is null ? _localScale : Vector3.Scale(_parent.lossyScale, _localScale);

        public Vector3 position
        {
            get => _parent is null ? _localPosition : _parent.position + Vector3.Scale(_parent.lossyScale, _localPosition);
            set => _localPosition = _parent is null ? value : Divide(value - _parent.position, _parent.lossyScale);
        }

        public Transform parent
        {
            get => _parent;
            set => SetParent(value, true);
        }

        public Transform root => _parent is null ? this : _parent.root;
        public int childCount => _children.Count;

        public Transform GetChild(int index) => _children[index];

        public void SetParent(Transform parent) => SetParent(parent, true);

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            var go = gameObject;
            bool was = go.activeInHierarchy;
            var scene = go.Scene;
            var world = position;
            if (_parent is null) scene?._roots.Remove(go);
            else _parent._children.Remove(this);
            _parent = parent;
            if (parent is null)
            {
                go._scene = scene;
                scene?._roots.Add(go);
            }
            else parent._children.Add(this);
            if (worldPositionStays) position = world;
            Engine.ActivationChanged(go, was);
        }

        internal void AttachTo(Transform parent)
        {
            _parent = parent;
            parent._children.Add(this);
        }

        /// <summary>
        /// Walks a copy of the children made at the call, unlike Unity, which reads the live child
        /// list.
        /// </summary>
        public IEnumerator GetEnumerator() => _children.ToList().GetEnumerator();

        private static Vector3 Divide(Vector3 v, Vector3 s)
            => new Vector3(s.x == 0 ? 0 : v.x / s.x, s.y == 0 ? 0 : v.y / s.y, s.z == 0 ? 0 : v.z / s.z);
    }

    public class RectTransform : Transform
    {
        public Vector2 offsetMax { get; set; }
        public Vector2 anchoredPosition { get; set; }
    }
}
