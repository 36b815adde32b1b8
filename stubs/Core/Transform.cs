// Stand-in for the Unity engine: UnityEngine.Transform, position, rotation and scale in a hierarchy.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform parentField;
        internal readonly List<Transform> children = new List<Transform>();

        internal Transform() { }

        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;

        public Transform parent { get => parentField; set => SetParent(value, true); }
        internal Transform root => parentField == null ? this : parentField.root;

        public Vector3 position
        {
            get => parentField == null ? localPosition : parentField.TransformPoint(localPosition);
            set => localPosition = parentField == null ? value : parentField.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => parentField == null ? localRotation : parentField.rotation * localRotation;
            set => localRotation = parentField == null ? value : Quaternion.Inverse(parentField.rotation) * value;
        }

        public Vector3 eulerAngles => rotation.eulerAngles;
        public Vector3 forward => rotation * Vector3.forward;
        public Vector3 right => rotation * Vector3.right;
        public Vector3 up => rotation * Vector3.up;

        internal Vector3 lossyScale => parentField == null ? localScale : Mul(parentField.lossyScale, localScale);

        public void SetParent(Transform parent) => SetParent(parent, true);

        /// <summary>
        /// With worldPositionStays the world pose is kept, else the local one. A change of the
        /// active state that follows sends OnEnable / OnDisable.
        /// </summary>
        public void SetParent(Transform parent, bool worldPositionStays)
        {
            Vector3 pos = position, scale = lossyScale;
            Quaternion rot = rotation;
            List<GameObject> tree = go.Tree(true);
            List<bool> before = tree.ConvertAll(g => g.activeInHierarchy);
            parentField?.children.Remove(this);
            parentField = parent;
            parent?.children.Add(this);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                localScale = parent == null ? scale : Div(scale, parent.lossyScale);
            }
            for (int i = 0; i < tree.Count; i++)
            {
                if (tree[i].activeInHierarchy != before[i])
                {
                    Engine.Refresh(tree[i]);
                }
            }
        }

        public Vector3 TransformPoint(Vector3 point)
        {
            Vector3 p = localPosition + localRotation * Mul(localScale, point);
            return parentField == null ? p : parentField.TransformPoint(p);
        }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 p = parentField == null ? point : parentField.InverseTransformPoint(point);
            return Div(Quaternion.Inverse(localRotation) * (p - localPosition), localScale);
        }

        public Vector3 TransformDirection(Vector3 direction) => rotation * direction;
        public Vector3 InverseTransformVector(Vector3 vector) => InverseTransformPoint(position + vector);

        public void LookAt(Transform target) => LookAt(target.position);

        public void LookAt(Vector3 worldPosition)
        {
            Vector3 dir = worldPosition - position;
            if (dir.sqrMagnitude > 0f)
            {
                rotation = Quaternion.LookRotation(dir);
            }
        }

        /// <summary>
        /// Moves along the object's own axes.
        /// </summary>
        public void Translate(Vector3 translation) => position += TransformDirection(translation);

        /// <summary>
        /// Turns about the object's own axes.
        /// </summary>
        public void Rotate(Vector3 eulers) => localRotation = localRotation * Quaternion.Euler(eulers);

        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();

        private static Vector3 Mul(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
        private static Vector3 Div(Vector3 a, Vector3 b) => new Vector3(a.x / b.x, a.y / b.y, a.z / b.z);
    }
}
