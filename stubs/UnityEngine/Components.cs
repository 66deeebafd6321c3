// Stands in for the Unity engine: the components the scripts use. No art, sound or screen here:
// sounds print what would be heard, and the rest keeps the values the scripts and the host give it.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	// an orthographic camera: orthographicSize is half the view's height in world units
	public class Camera : Behaviour
	{
		public float orthographicSize = 5;

		public static Camera main
		{
			get { var found = GameObject.FindGameObjectWithTag("MainCamera"); return found == null ? null : found.GetComponent<Camera>(); }
		}

		private float Width { get { return 2 * orthographicSize * Screen.width / Screen.height; } }

		public Vector3 WorldToViewportPoint(Vector3 p)
		{
			var c = transform.position;
			return new Vector3((p.x - c.x) / Width + 0.5f, (p.y - c.y) / (2 * orthographicSize) + 0.5f, p.z - c.z);
		}

		public Vector3 ViewportToWorldPoint(Vector3 v)
		{
			var c = transform.position;
			return new Vector3((v.x - 0.5f) * Width + c.x, (v.y - 0.5f) * 2 * orthographicSize + c.y, v.z + c.z);
		}
	}

	public class Collider2D : Behaviour
	{
		public Vector2 size;
		public Bounds bounds { get { return new Bounds(transform.position, size); } }
	}

	public struct Bounds
	{
		public Vector3 center;
		public Vector2 size;

		public Bounds(Vector3 center, Vector2 size) { this.center = center; this.size = size; }

		/// <summary>
		/// Unlike Unity's Bounds, which is 3D and tests z as well, this one compares only x and y,
		/// so two boxes at different depths still meet.
		/// </summary>
		public bool Intersects(Bounds other)
		{
			return Math.Abs(center.x - other.center.x) * 2 <= size.x + other.size.x
				&& Math.Abs(center.y - other.center.y) * 2 <= size.y + other.size.y;
		}
	}

	public class Animator : Behaviour
	{
		public Dictionary<string, bool> values = new Dictionary<string, bool>();

		public void SetBool(string name, bool value) { values[name] = value; }
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		public float volume = 1;
		public bool isPlaying { get; private set; }

		public void Play()
		{
			isPlaying = true;
			Console.WriteLine("sound: " + clip.name + (loop ? " (loop)" : ""));
		}

		public void Stop()
		{
			if (isPlaying) Console.WriteLine("sound stops: " + clip.name);
			isPlaying = false;
		}

		/// <summary>
		/// The position is ignored here, while Unity plays the clip from that point in space.
		/// </summary>
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position)
		{
			Console.WriteLine("sound: " + clip.name);
		}
	}

	public class AudioClip : Object { }

	public class Sprite : Object { }

	public class GUITexture : Behaviour
	{
		public Rect pixelInset;
		public Color color;
	}

	public enum TextAnchor { MiddleCenter }
}

namespace UnityEngine.UI
{
	public class Text : Behaviour
	{
		public string text;
		public Color color;
		public TextAnchor alignment;
	}

	public class Image : Behaviour
	{
		public Sprite sprite;
	}

	public class Button : Behaviour
	{
		public bool interactable = true;
	}
}
