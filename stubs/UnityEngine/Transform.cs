// Stand-in for the Unity engine (UnityEngine): Transform and RectTransform, the hierarchy with real local/world math.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal Transform mParent;
        internal List<Transform> mChildren = new List<Transform>();
        internal Vector3 mLocalPosition = Vector3.zero;
        internal Quaternion mLocalRotation = Quaternion.identity;
        internal Vector3 mLocalScale = Vector3.one;

        #region Local and world values
        public Vector3 localPosition { get { return mLocalPosition; } set { mLocalPosition = value; } }
        public Quaternion localRotation { get { return mLocalRotation; } set { mLocalRotation = value; } }
        public Vector3 localScale { get { return mLocalScale; } set { mLocalScale = value; } }

        public Vector3 position
        {
            get { return mParent == null ? mLocalPosition : mParent.TransformPoint(mLocalPosition); }
            set { mLocalPosition = mParent == null ? value : mParent.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return mParent == null ? mLocalRotation : mParent.rotation * mLocalRotation; }
            set { mLocalRotation = mParent == null ? value : Quaternion.Inverse(mParent.rotation) * value; }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        public Vector3 localEulerAngles
        {
            get { return mLocalRotation.eulerAngles; }
            set { mLocalRotation = Quaternion.Euler(value); }
        }

        public Vector3 right { get { return rotation * Vector3.right; } }
        public Vector3 forward { get { return rotation * Vector3.forward; } }

        public Matrix4x4 localToWorldMatrix
        {
            get
            {
                Matrix4x4 local = Matrix4x4.TRS(mLocalPosition, mLocalRotation, mLocalScale);
                return mParent == null ? local : mParent.localToWorldMatrix * local;
            }
        }

        public Vector3 TransformPoint(Vector3 position)
        {
            Vector3 p = mLocalRotation * Scale(position, mLocalScale) + mLocalPosition;
            return mParent == null ? p : mParent.TransformPoint(p);
        }

        /// <summary>
        /// Internal in this stub, while Unity's InverseTransformPoint is public.
        /// </summary>
        internal Vector3 InverseTransformPoint(Vector3 position)
        {
            Vector3 p = mParent == null ? position : mParent.InverseTransformPoint(position);
            p = Quaternion.Inverse(mLocalRotation) * (p - mLocalPosition);
            return Divide(p, mLocalScale);
        }

        // Product of the scales up the hierarchy (rotation ignored).
        internal Vector3 lossyScale
        {
            get { return mParent == null ? mLocalScale : Scale(mParent.lossyScale, mLocalScale); }
        }

        static Vector3 Scale(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
        }

        static Vector3 Divide(Vector3 a, Vector3 b)
        {
            return new Vector3(b.x == 0f ? 0f : a.x / b.x, b.y == 0f ? 0f : a.y / b.y, b.z == 0f ? 0f : a.z / b.z);
        }

        public void LookAt(Vector3 worldPosition)
        {
            LookAt(worldPosition, Vector3.up);
        }

        public void LookAt(Vector3 worldPosition, Vector3 worldUp)
        {
            Vector3 dir = worldPosition - position;
            if (dir.sqrMagnitude < 1E-10f)
                return;
            rotation = Quaternion.LookRotation(dir, worldUp);
        }
        #endregion

        #region Hierarchy
        public Transform parent
        {
            get { return mParent; }
            set { SetParent(value, true); }
        }

        public Transform root
        {
            get
            {
                Transform t = this;
                while (t.mParent != null)
                    t = t.mParent;
                return t;
            }
        }

        public int childCount { get { return mChildren.Count; } }

        public Transform GetChild(int index)
        {
            // A bad index throws the list's ArgumentOutOfRangeException, while Unity throws its
            // own out-of-bounds UnityException.
            return mChildren[index];
        }

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            for (Transform t = parent; t != null; t = t.mParent)
            {
                if (t == this)
                    return;
            }
            Vector3 worldPos = position;
            Quaternion worldRot = rotation;
            Vector3 worldScale = lossyScale;
            List<GameObject> tree = mGameObject.Subtree();
            bool[] before = GameObject.ActiveStates(tree);
            Link(parent);
            if (worldPositionStays)
            {
                position = worldPos;
                rotation = worldRot;
                mLocalScale = parent == null ? worldScale : Divide(worldScale, parent.lossyScale);
            }
            GameObject.ApplyActivation(tree, before);
        }

        public void DetachChildren()
        {
            foreach (Transform child in mChildren.ToArray())
                child.SetParent(null, true);
        }

        // Moves this under parent (last child) without changing local values or sending messages.
        internal void Link(Transform parent)
        {
            if (mParent != null)
                mParent.mChildren.Remove(this);
            mParent = parent;
            if (parent != null)
                parent.mChildren.Add(this);
        }

        internal virtual void CopyLocalFrom(Transform other)
        {
            mLocalPosition = other.mLocalPosition;
            mLocalRotation = other.mLocalRotation;
            mLocalScale = other.mLocalScale;
        }
        #endregion
    }

    // Anchors and pivot are taken as centred: anchoredPosition is localPosition's x and y.
    public class RectTransform : Transform
    {
        internal Vector2 mSizeDelta = new Vector2(100f, 100f);

        public Vector2 anchoredPosition
        {
            get { return new Vector2(mLocalPosition.x, mLocalPosition.y); }
            set { mLocalPosition = new Vector3(value.x, value.y, mLocalPosition.z); }
        }

        public Vector2 sizeDelta { get { return mSizeDelta; } set { mSizeDelta = value; } }

        public Rect rect
        {
            get { return new Rect(-mSizeDelta.x * 0.5f, -mSizeDelta.y * 0.5f, mSizeDelta.x, mSizeDelta.y); }
        }

        internal override void CopyLocalFrom(Transform other)
        {
            base.CopyLocalFrom(other);
            RectTransform rt = other as RectTransform;
            if (rt != null)
                mSizeDelta = rt.mSizeDelta;
        }
    }
}
