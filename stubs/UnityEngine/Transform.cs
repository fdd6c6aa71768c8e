// Stand-in for Unity's Transform and RectTransform (the engine is not available here): the hierarchy,
// sibling order, local and world position/rotation/scale composed through the parents.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal readonly List<Transform> children = new List<Transform>();
		Transform parentTransform;
		Vector3 localPositionValue;
		Quaternion localRotationValue = Quaternion.identity;
		Vector3 localScaleValue = Vector3.one;

		public Transform parent
		{
			get { return parentTransform; }
			set { SetParent(value, true); }
		}
		public Transform root { get { Transform t = this; while (t.parentTransform != null) t = t.parentTransform; return t; } }
		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }
		public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }

		public void SetParent(Transform newParent) { SetParent(newParent, true); }
		public void SetParent(Transform newParent, bool worldPositionStays)
		{
			if (newParent == parentTransform) return;
			Vector3 pos = position;
			Quaternion rot = rotation;
			Vector3 scale = lossyScale;
			parentTransform?.children.Remove(this);
			parentTransform = newParent;
			newParent?.children.Add(this);
			if (worldPositionStays)
			{
				position = pos;
				rotation = rot;
				Vector3 ps = newParent == null ? Vector3.one : newParent.lossyScale;
				localScaleValue = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
			}
			if (newParent != null && newParent.gameObject.isAsset) Host.MakeAsset(gameObject);
			Host.Refresh(gameObject);
		}
		static float Div(float a, float b) { return b == 0f ? a : a / b; }

		public void SetAsLastSibling() { MoveSibling(int.MaxValue); }
		public int GetSiblingIndex() { return parentTransform == null ? Host.SceneObjects().Where(g => g.transform.parent == null).ToList().IndexOf(gameObject) : parentTransform.children.IndexOf(this); }
		void MoveSibling(int index)
		{
			// A root transform keeps its place here, unlike Unity, where SetAsLastSibling also
			// reorders the scene's root objects.
			if (parentTransform == null) return;
			List<Transform> list = parentTransform.children;
			list.Remove(this);
			list.Insert(System.Math.Min(index, list.Count), this);
		}

		public Transform Find(string n)
		{
			Transform t = this;
			foreach (string part in n.Split('/'))
			{
				t = t.children.FirstOrDefault(c => c.gameObject.name == part);
				if (t == null) return null;
			}
			return t;
		}
		public bool IsChildOf(Transform p)
		{
			for (Transform t = this; t != null; t = t.parentTransform)
				if (t == p) return true;
			return false;
		}

		public Vector3 localPosition { get { return localPositionValue; } set { localPositionValue = value; } }
		public Quaternion localRotation { get { return localRotationValue; } set { localRotationValue = value; } }
		public Vector3 localScale { get { return localScaleValue; } set { localScaleValue = value; } }
		public Vector3 localEulerAngles { get { return localRotationValue.eulerAngles; } set { localRotationValue = Quaternion.Euler(value); } }
		public Vector3 lossyScale
		{
			get
			{
				Vector3 s = localScaleValue;
				for (Transform t = parentTransform; t != null; t = t.parentTransform) s = Vector3.Scale(s, t.localScaleValue);
				return s;
			}
		}
		public Quaternion rotation
		{
			get { return parentTransform == null ? localRotationValue : parentTransform.rotation * localRotationValue; }
			set { localRotationValue = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
		}
		public Vector3 position
		{
			get { return parentTransform == null ? localPositionValue : parentTransform.TransformPoint(localPositionValue); }
			set { localPositionValue = parentTransform == null ? value : parentTransform.InverseTransformPoint(value); }
		}
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 forward { get { return rotation * Vector3.forward; } set { rotation = Quaternion.LookRotation(value); } }
		public Vector3 right { get { return rotation * Vector3.right; } }
		public Vector3 up { get { return rotation * Vector3.up; } }

		public Vector3 TransformPoint(Vector3 p) { return position + rotation * Vector3.Scale(lossyScale, p); }
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 s = lossyScale;
			Vector3 v = Quaternion.Inverse(rotation) * (p - position);
			return new Vector3(Div(v.x, s.x), Div(v.y, s.y), Div(v.z, s.z));
		}

		public void Rotate(Vector3 eulers, Space relativeTo = Space.Self)
		{
			Quaternion q = Quaternion.Euler(eulers);
			if (relativeTo == Space.Self) localRotationValue = localRotationValue * q;
			else rotation = q * rotation;
		}
		public void Rotate(float x, float y, float z, Space relativeTo = Space.Self) { Rotate(new Vector3(x, y, z), relativeTo); }
		public void Rotate(Vector3 axis, float angle, Space relativeTo = Space.Self)
		{
			Quaternion q = Quaternion.AngleAxis(angle, axis);
			if (relativeTo == Space.Self) localRotationValue = localRotationValue * q;
			else rotation = q * rotation;
		}
		public void LookAt(Transform target) { LookAt(target.position); }
		public void LookAt(Vector3 worldPosition)
		{
			Vector3 dir = worldPosition - position;
			if (dir != Vector3.zero) rotation = Quaternion.LookRotation(dir);
		}

		// Moves the hierarchy links of this transform onto its replacement (AddComponent<RectTransform>).
		internal void MoveTo(Transform other)
		{
			other.parentTransform = parentTransform;
			if (parentTransform != null) parentTransform.children[parentTransform.children.IndexOf(this)] = other;
			foreach (Transform c in children) { c.parentTransform = other; other.children.Add(c); }
			other.localPositionValue = localPositionValue;
			other.localRotationValue = localRotationValue;
			other.localScaleValue = localScaleValue;
		}
	}

	public sealed class RectTransform : Transform
	{
		Vector2 sizeDeltaValue = new Vector2(100f, 100f);
		// A change of size sends OnRectTransformDimensionsChange to the object's behaviours, as in Unity.
		public Vector2 sizeDelta
		{
			get { return sizeDeltaValue; }
			set
			{
				if (value.x == sizeDeltaValue.x && value.y == sizeDeltaValue.y) return;
				sizeDeltaValue = value;
				if (gameObject == null) return;
				foreach (MonoBehaviour mb in gameObject.GetComponents<MonoBehaviour>())
					if (mb.onEnabled) Host.Call(mb, "OnRectTransformDimensionsChange");
			}
		}
		public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
		/// <summary>
		/// This rect is built from sizeDelta and pivot alone; in Unity the size also includes the
		/// anchors' spread across the parent, so the two agree only when the anchors meet.
		/// </summary>
		public Rect rect { get { return new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y); } }

		internal void CopyTo(RectTransform other)
		{
			other.sizeDelta = sizeDelta;
			other.pivot = pivot;
		}
	}
}
