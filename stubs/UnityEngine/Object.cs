// Stand-in for Unity's UnityEngine.Object (the engine is not available here): names, Unity's null
// semantics for destroyed objects, Instantiate (a deep clone of a GameObject hierarchy), Destroy, Find*.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public enum HideFlags { None = 0, HideAndDontSave = 61 }

	public class Object
	{
		static int nextId = 1;
		internal bool destroyed;
		readonly int id = nextId++;
		string objectName = "";

		public virtual string name { get { return objectName; } set { objectName = value; } }
		public HideFlags hideFlags { get; set; }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }
		public override int GetHashCode() { return id; }
		public override bool Equals(object other) { return other is Object o ? this == o : other == null && destroyed; }

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }

		public static Object Instantiate(Object original) { return Cloner.Clone(original, null, null, null); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Cloner.Clone(original, position, rotation, null); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) { return Cloner.Clone(original, position, rotation, parent); }
		public static Object Instantiate(Object original, Transform parent) { return Cloner.Clone(original, null, null, parent); }

		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t)
		{
			if (IsNull(obj)) return;
			Host.ScheduleDestroy(obj, t);
		}
		public static void DestroyImmediate(Object obj) { if (!IsNull(obj)) Host.DestroyNow(obj); }
		/// <summary>
		/// allowDestroyingAssets is ignored here, so this acts exactly as DestroyImmediate(obj); in
		/// Unity that flag is what permits destroying an asset.
		/// </summary>
		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets) { DestroyImmediate(obj); }
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			// Marks the root of the hierarchy even when the target is a child, whereas Unity
			// honours DontDestroyOnLoad only for root objects (and their components) and warns
			// otherwise.
			if (go != null) go.transform.root.gameObject.dontDestroyOnLoad = true;
		}

		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
		public static T[] FindObjectsOfType<T>() where T : Object { return (T[])FindObjectsOfType(typeof(T)); }
		public static Object FindObjectOfType(Type type) { return FindObjectsOfType(type).Cast<Object>().FirstOrDefault(); }
		public static Object[] FindObjectsOfType(Type type)
		{
			var found = new List<Object>();
			foreach (GameObject go in Host.SceneObjects())
			{
				if (!go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) found.Add(go);
				foreach (Component c in go.components)
					if (type.IsInstanceOfType(c) && (!(c is Behaviour b) || b.enabled)) found.Add(c);
			}
			Array result = Array.CreateInstance(type, found.Count);
			for (int i = 0; i < found.Count; i++) result.SetValue(found[i], i);
			return (Object[])result;
		}
	}

	// Instantiate's work: clones a hierarchy, copies field values and points references inside it at the clone.
	static class Cloner
	{
		static readonly HashSet<Type> baseTypes = new HashSet<Type> { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Transform) };

		public static Object Clone(Object original, Vector3? position, Quaternion? rotation, Transform parent)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject source = original as GameObject ?? (original as Component)?.gameObject;
			// Any other Object, such as a ScriptableObject, comes back as the same instance,
			// whereas Unity's Instantiate returns a copy of it.
			if (source == null) return original;
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject copy;
			using (Host.Deferred())
			{
				copy = CloneObject(source, map);
				foreach (var pair in map.ToList())
					if (pair.Key is Component c && !(c is Transform)) CopyFields(c, (Component)pair.Value, map);
				copy.name = source.name + "(Clone)";
				// With a parent but no position, worldPositionStays is true, so the clone's world
				// placement equals the source's local values; Unity's Instantiate(original,
				// parent) instead applies them relative to the parent.
				if (parent != null) copy.transform.SetParent(parent, position == null);
				if (position != null) copy.transform.position = position.Value;
				if (rotation != null) copy.transform.rotation = rotation.Value;
			}
			if (original is Component oc) return (Object)map[oc];
			return copy;
		}

		static GameObject CloneObject(GameObject source, Dictionary<object, object> map)
		{
			var go = new GameObject(source.name);
			map[source] = go;
			map[source.transform] = go.transform;
			go.tag = source.tag;
			go.layer = source.layer;
			go.SetActiveSilently(source.activeSelf);
			go.transform.localPosition = source.transform.localPosition;
			go.transform.localRotation = source.transform.localRotation;
			go.transform.localScale = source.transform.localScale;
			if (source.transform is RectTransform srt) srt.CopyTo(go.AddComponent<RectTransform>());
			foreach (Component c in source.components)
			{
				if (c is Transform) continue;
				Component nc = go.AddComponent(c.GetType());
				map[c] = nc;
			}
			foreach (Transform child in source.transform.children.ToList())
			{
				GameObject cc = CloneObject(child.gameObject, map);
				cc.transform.SetParent(go.transform, false);
			}
			return go;
		}

		static void CopyFields(Component from, Component to, Dictionary<object, object> map)
		{
			for (Type t = from.GetType(); t != null && !baseTypes.Contains(t); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					// Copies every non-readonly field not marked NonSerialized, private ones
					// included, while Unity's Instantiate carries over only serialized fields
					// (public or marked SerializeField).
					if (f.IsNotSerialized || f.IsInitOnly) continue;
					f.SetValue(to, CopyValue(f.GetValue(from), map));
				}
			if (from is Behaviour fb) ((Behaviour)to).enabledSilently = fb.enabled;
		}

		static object CopyValue(object value, Dictionary<object, object> map)
		{
			if (value == null || value is string || value.GetType().IsPrimitive || value.GetType().IsEnum) return value;
			if (map.TryGetValue(value, out object mapped)) return mapped;
			Type type = value.GetType();
			if (value is Object || value is Delegate || value is Type || value is MemberInfo) return value;
			if (value is Array array)
			{
				Array copy = (Array)array.Clone();
				map[value] = copy;
				for (int i = 0; i < array.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), map), i);
				return copy;
			}
			if (value is IList list && type.IsGenericType)
			{
				var copy = (IList)Activator.CreateInstance(type);
				map[value] = copy;
				foreach (object item in list) copy.Add(CopyValue(item, map));
				return copy;
			}
			// Dictionaries are copied here though Unity does not serialize them, so in Unity a
			// clone's dictionary field keeps its initial value instead.
			if (value is IDictionary dict && type.IsGenericType)
			{
				var copy = (IDictionary)Activator.CreateInstance(type);
				map[value] = copy;
				foreach (DictionaryEntry e in dict) copy[e.Key] = CopyValue(e.Value, map);
				return copy;
			}
			if (type.IsValueType)
			{
				if (type.Namespace == "UnityEngine" || type.Namespace == "System") return value;
			}
			else if (!type.IsSerializable || type.Namespace == "System" || type.Namespace?.StartsWith("System.") == true) return value;
			object clone = type.IsValueType ? value : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
			if (!type.IsValueType) map[value] = clone;
			for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					f.SetValue(clone, CopyValue(f.GetValue(value), map));
			return clone;
		}
	}
}
