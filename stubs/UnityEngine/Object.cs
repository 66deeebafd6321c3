// Stands in for the Unity engine: the scene's objects, their components and finds.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		public string name;

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			var source = (GameObject)original;
			var copy = new GameObject(source.name + "(Clone)") { tag = source.tag, activeSelf = source.activeSelf };
			copy.transform.position = position;
			copy.transform.parent = source.transform.parent;
			foreach (var component in source.components)
			{
				var clone = (Component)component.MemberwiseClone();
				clone.gameObject = copy;
				copy.components.Add(clone);
			}
			GameObject.scene.Add(copy);
			return copy;
		}

		public static void Destroy(Object obj)
		{
			// The object leaves the scene at once, while Unity waits until the end of the frame;
			// and only a GameObject can be passed, while Unity also takes a component.
			GameObject.scene.Remove((GameObject)obj);
		}

		public static Object[] FindObjectsOfType(Type type)
		{
			var found = GameObject.scene.Where(g => g.activeSelf).SelectMany(g => g.components).Where(type.IsInstanceOfType).ToArray();
			var array = (Object[])Array.CreateInstance(type, found.Length);
			found.CopyTo(array, 0);
			return array;
		}
	}

	public class GameObject : Object
	{
		// the loaded scene's objects, in the order the host built them
		public static List<GameObject> scene = new List<GameObject>();

		public string tag;
		public bool activeSelf = true;
		public readonly Transform transform;
		public readonly List<Component> components = new List<Component>();

		public GameObject(string name)
		{
			this.name = name;
			transform = new Transform { gameObject = this };
		}

		public T AddComponent<T>(T component) where T : Component
		{
			component.gameObject = this;
			components.Add(component);
			return component;
		}

		public void SetActive(bool value) { activeSelf = value; }

		public Component GetComponent(Type type) { return components.Find(type.IsInstanceOfType); }

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

		public static GameObject Find(string name) { return scene.Find(g => g.activeSelf && g.name == name); }

		public static GameObject FindGameObjectWithTag(string tag) { return FindGameObjectsWithTag(tag).FirstOrDefault(); }

		public static GameObject[] FindGameObjectsWithTag(string tag) { return scene.Where(g => g.activeSelf && g.tag == tag).ToArray(); }
	}

	public class Component : Object
	{
		public GameObject gameObject;
		public Transform transform { get { return gameObject.transform; } }

		public Component GetComponent(Type type) { return gameObject.GetComponent(type); }

		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	// the host finds and calls the scripts' own Awake, Start, Update and OnApplicationQuit
	public class MonoBehaviour : Behaviour
	{
	}

	public class Transform : Component
	{
		public Vector3 position;
		public Transform parent;

		public void Translate(float x, float y, float z)
		{
			position = new Vector3(position.x + x, position.y + y, position.z + z);
		}

		// the order of siblings only decides what is drawn on top: nothing is drawn here
		public void SetAsFirstSibling() { }
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute
	{
		/// <summary>
		/// Unity adds the named component when the script is added; this stub ignores the type and
		/// adds nothing.
		/// </summary>
		public RequireComponent(Type type) { }
	}
}
