// Stand-in for Unity's UnityEngine API, written for this project: objects, game objects,
// components, behaviours and transforms, holding only what the project calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityStandIn;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;

		public virtual string name { get; set; }

		static bool IsNull(Object o) => (object)o == null || o.destroyed;

		// A destroyed object counts as null, as in Unity
		public static implicit operator bool(Object o) => !IsNull(o);
		public static bool operator ==(Object a, Object b) => IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b);
		public static bool operator !=(Object a, Object b) => !(a == b);
		public override bool Equals(object o) => ReferenceEquals(this, o);
		public override int GetHashCode() => base.GetHashCode();
		public override string ToString() => name + " (" + GetType().FullName + ")";

		// Takes effect at the end of the frame
		public static void Destroy(Object obj)
		{
			if (obj && !Engine.doomed.Contains(obj))
				Engine.doomed.Add(obj);
		}

		// Clones the whole hierarchy of a GameObject or of a component's GameObject
		public static T Instantiate<T>(T original, Transform parent = null) where T : Object
		{
			GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
			var map = new Dictionary<Object, Object>();
			GameObject copy = Clone(source, map);
			foreach (Object clone in map.Values)
				Remap(clone, map);
			copy.name = source.name + "(Clone)";
			copy.t.parent_ = null;
			if (parent)
			{
				copy.t.parent_ = parent;
				parent.children.Add(copy.t);
			}
			Engine.Awaken(copy);
			return (T)map[original];
		}

		static GameObject Clone(GameObject source, Dictionary<Object, Object> map)
		{
			var g = (GameObject)source.MemberwiseClone();
			map[source] = g;
			Engine.objects.Add(g);
			foreach (Component c in source.components)
			{
				var clone = (Component)c.MemberwiseClone();
				if (clone is MonoBehaviour m)
					m.awoken = m.started = false;
				map[c] = clone;
			}
			foreach (Transform child in source.t.children)
				Clone(child.gameObject, map);
			return g;
		}

		// Points references to the source hierarchy at the clones; arrays and lists are new copies
		static void Remap(Object clone, Dictionary<Object, Object> map)
		{
			object Map(object v) => v is Object o && map.TryGetValue(o, out Object m) ? m : v;
			for (Type type = clone.GetType(); type != typeof(object); type = type.BaseType)
				foreach (FieldInfo f in type.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				{
					object v = f.GetValue(clone);
					if (v is Array array)
					{
						var copy = (Array)array.Clone();
						for (int i = 0; i < copy.Length; i++)
							copy.SetValue(Map(copy.GetValue(i)), i);
						f.SetValue(clone, copy);
					}
					else if (v is IList list && v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>))
					{
						var copy = (IList)Activator.CreateInstance(v.GetType());
						foreach (object item in list)
							copy.Add(Map(item));
						f.SetValue(clone, copy);
					}
					else if (v is Object)
						f.SetValue(clone, Map(v));
				}
		}
	}

	public sealed class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		internal Transform t;
		internal bool active = true;

		public GameObject(string name = "New Game Object")
		{
			this.name = name;
			// Every GameObject gets a RectTransform here, while in Unity a plain new GameObject
			// gets a Transform.
			t = new RectTransform { go = this };
			components.Add(t);
			Engine.objects.Add(this);
		}

		public Transform transform => t;
		public bool activeSelf => active;
		public bool activeInHierarchy => active && (t.parent_ == null || t.parent_.go.activeInHierarchy);

		public void SetActive(bool value)
		{
			if (value == active)
				return;
			active = value;
			if (value)
				Engine.Awaken(this);
			else
				Engine.Prune();
		}

		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
		public T[] GetComponents<T>() => components.OfType<T>().ToArray();

		public T AddComponent<T>() where T : Component
		{
			var c = (T)Activator.CreateInstance(typeof(T), true);
			c.go = this;
			components.Add(c);
			if (c is MonoBehaviour m && activeInHierarchy)
				Engine.Awake(m);
			return c;
		}
	}

	public class Component : Object
	{
		internal GameObject go;

		public GameObject gameObject => go;
		public Transform transform => go.t;
		public override string name { get => go.name; set => go.name = value; }

		public T GetComponent<T>() => go.GetComponent<T>();
		public T[] GetComponents<T>() => go.GetComponents<T>();
	}

	public class Behaviour : Component
	{
		/// <summary>
		/// A plain stored flag here, while Unity's setter also runs OnEnable or OnDisable.
		/// </summary>
		public bool enabled { get; set; } = true;
		public bool isActiveAndEnabled => enabled && go.activeInHierarchy;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;

		// Runs to the first yield now; null when the object is inactive
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (!go.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
				return null;
			}
			var c = new Coroutine { owner = this, routine = routine };
			c.stack.Push(routine);
			Engine.coroutines.Add(c);
			Engine.Step(c);
			return c;
		}

		public void StopCoroutine(IEnumerator routine) => Engine.Stop(Engine.coroutines.Find(c => c.owner == this && c.routine == routine));
		public void StopCoroutine(Coroutine routine) => Engine.Stop(routine);
	}

	public enum Space { World, Self }

	public class Transform : Component
	{
		internal Transform parent_;
		internal List<Transform> children = new List<Transform>();

		/// <summary>
		/// A stored value that a parent doesn't move, unlike Unity's world position, which follows
		/// the parents' transforms.
		/// </summary>
		public Vector3 position;
		public Quaternion rotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		public Transform parent { get => parent_; set => SetParent(value); }
		public Transform root => parent_ == null ? this : parent_.root;
		public int childCount => children.Count;

		public Transform GetChild(int index) => children[index];
		/// <summary>
		/// Matches direct children by exact name only, while Unity's Find also takes paths with
		/// slashes.
		/// </summary>
		public Transform Find(string name) => children.Find(c => c.name == name);

		// Awake runs for what becomes active; coroutines end for what becomes inactive
		public void SetParent(Transform parent, bool worldPositionStays = true)
		{
			// worldPositionStays is ignored here, while Unity keeps either the world or the local
			// position according to it.
			bool wasActive = go.activeInHierarchy;
			parent_?.children.Remove(this);
			parent_ = parent;
			parent?.children.Add(this);
			if (wasActive)
				Engine.Prune();
			else
				Engine.Awaken(go);
		}

		public void SetAsFirstSibling()
		{
			parent_?.children.Remove(this);
			parent_?.children.Insert(0, this);
		}

		public void SetAsLastSibling()
		{
			parent_?.children.Remove(this);
			parent_?.children.Add(this);
		}

		public void Rotate(Vector3 eulers) => rotation = rotation * Quaternion.Euler(eulers);

		public void Translate(Vector3 translation, Space relativeTo = Space.Self) =>
			position += relativeTo == Space.Self ? rotation * translation : translation;
	}

	// Every GameObject's transform; positions and sizes are stored values without layout
	public class RectTransform : Transform
	{
		public enum Axis { Horizontal, Vertical }

		public Vector2 anchoredPosition;
		public Vector2 sizeDelta;

		// Centred on the pivot
		public Rect rect => new Rect(-sizeDelta.x / 2, -sizeDelta.y / 2, sizeDelta.x, sizeDelta.y);

		public void SetSizeWithCurrentAnchors(Axis axis, float size)
		{
			// Writes the size straight into sizeDelta, while in Unity the two match only when the
			// anchors coincide.
			if (axis == Axis.Horizontal)
				sizeDelta.x = size;
			else
				sizeDelta.y = size;
		}
	}
}
