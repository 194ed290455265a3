// Stand-in for the Unity engine's Transform (UnityEngine core module): a parent/child hierarchy with local
// and world position, rotation and scale, as Unity defines them.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Transform : Component
    {
        [SerializeField] private Vector3 _localPosition;
        [SerializeField] private Quaternion _localRotation = Quaternion.identity;
        [SerializeField] private Vector3 _localScale = Vector3.one;
        private Transform _parent;
        internal readonly List<Transform> children = new List<Transform>();

        public Transform parent { get => _parent; set => SetParent(value); }
        public Transform root => _parent ? _parent.root : this;
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        /// <summary>The child with the name, or the descendant with the path "a/b".</summary>
        public Transform Find(string n) => n.Split('/').Aggregate(this, (t, part) => t ? t.children.FirstOrDefault(c => c.name == part) : null);

        public Vector3 localPosition { get => _localPosition; set => _localPosition = value; }
        public Quaternion localRotation { get => _localRotation; set => _localRotation = value; }
        public Vector3 localScale { get => _localScale; set => _localScale = value; }
        public Vector3 localEulerAngles { get => _localRotation.eulerAngles; set => _localRotation = Quaternion.Euler(value); }
        public Vector3 lossyScale => _parent ? Vector3.Scale(_parent.lossyScale, _localScale) : _localScale;

        public Vector3 position
        {
            get => _parent ? _parent.TransformPoint(_localPosition) : _localPosition;
            set => _localPosition = _parent ? _parent.InverseTransformPoint(value) : value;
        }

        public Quaternion rotation
        {
            get => _parent ? _parent.rotation * _localRotation : _localRotation;
            set => _localRotation = _parent ? Quaternion.Inverse(_parent.rotation) * value : value;
        }

        public Vector3 forward => rotation * Vector3.forward;
        public Vector3 right => rotation * Vector3.right;

        public Vector3 up
        {
            get => rotation * Vector3.up;
            set => rotation = Quaternion.FromToRotation(Vector3.up, value);
        }

        public Vector3 TransformPoint(Vector3 point) => position + rotation * Vector3.Scale(lossyScale, point);
        public Vector3 TransformDirection(Vector3 direction) => rotation * direction;
        public Vector3 InverseTransformDirection(Vector3 direction) => Quaternion.Inverse(rotation) * direction;

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            var local = Quaternion.Inverse(rotation) * (point - position);
            var scale = lossyScale;
            return new Vector3(local.x / scale.x, local.y / scale.y, local.z / scale.z);
        }

        public void SetParent(Transform parent) => SetParent(parent, true);

        /// <summary>
        /// With worldPositionStays, only position and rotation are kept; Unity also changes
        /// localScale to keep the world scale.
        /// </summary>
        public void SetParent(Transform parent, bool worldPositionStays)
        {
            var (worldPosition, worldRotation) = (position, rotation);
            _parent?.children.Remove(this);
            _parent = parent;
            parent?.children.Add(this);
            if (worldPositionStays) SetPositionAndRotation(worldPosition, worldRotation);
            EngineHost.Refresh(gameObject);
        }

        /// <summary>
        /// Does nothing for a root transform; Unity moves a root object to the end of its scene's
        /// root order.
        /// </summary>
        public void SetAsLastSibling()
        {
            if (!_parent) return;
            _parent.children.Remove(this);
            _parent.children.Add(this);
        }

        public void SetPositionAndRotation(Vector3 position, Quaternion rotation)
        {
            this.position = position;
            this.rotation = rotation;
        }

        public void LookAt(Transform target) => LookAt(target.position);

        public void LookAt(Vector3 worldPosition)
        {
            var direction = worldPosition - position;
            if (direction != Vector3.zero) rotation = Quaternion.LookRotation(direction);
        }

        public void Rotate(Vector3 eulers) => _localRotation *= Quaternion.Euler(eulers);

        public void Translate(Vector3 translation, Space relativeTo = Space.Self) =>
            position += relativeTo == Space.World ? translation : TransformDirection(translation);

        /// <summary>Takes the place of the transform that a GameObject had (AddComponent of a RectTransform).</summary>
        internal void Replace(Transform old)
        {
            (_localPosition, _localRotation, _localScale, _parent) = (old._localPosition, old._localRotation, old._localScale, old._parent);
            if (_parent) _parent.children[_parent.children.IndexOf(old)] = this;
            children.AddRange(old.children);
            foreach (var child in children) child._parent = this;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
        /// <summary>
        /// Assumes a centered pivot and takes sizeDelta as the full size; Unity's rect also depends
        /// on pivot and anchors.
        /// </summary>
        public Rect rect => new Rect(sizeDelta * -0.5f, sizeDelta);
    }
}
