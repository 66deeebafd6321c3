// Stands in for the Unity engine: time, input, the application, the screen, PlayerPrefs and the log.
// The host (example/) sets the frame's time and input, and carries out the scene and quit requests.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Time
	{
		public static float deltaTime;
		public static float timeScale = 1;
	}

	public enum KeyCode { Backspace, Escape }

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public TouchPhase phase;
		public Vector2 deltaPosition;
	}

	public class Gyroscope
	{
		public bool enabled;
		public Vector3 rotationRate;
	}

	public static class Input
	{
		public static HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
		public static Dictionary<string, float> axes = new Dictionary<string, float>();
		public static bool mouseButtonDown;
		public static Touch[] touches = new Touch[0];
		public static Gyroscope gyro = new Gyroscope();

		public static int touchCount { get { return touches.Length; } }

		public static bool GetKey(KeyCode key) { return keysDown.Contains(key); }

		public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }

		public static float GetAxis(string name) { float value; return axes.TryGetValue(name, out value) ? value : 0; }

		public static bool GetMouseButtonDown(int button) { return button == 0 && mouseButtonDown; }
	}

	public static class Application
	{
		public static int targetFrameRate;
		public static bool isMobilePlatform;
		// the scenes in the build, by index, and what the scripts asked for in this frame
		public static string[] levels = new string[0];
		public static string requestedLevel;
		public static bool quitRequested;

		public static void Quit() { quitRequested = true; }

		public static void LoadLevel(string name) { requestedLevel = name; }

		public static void LoadLevel(int index) { requestedLevel = levels[index]; }

		public static void LoadLevelAsync(string name) { requestedLevel = name; }
	}

	public static class Screen
	{
		public static int width;
		public static int height;
	}

	// kept in memory only, for as long as the program runs
	public static class PlayerPrefs
	{
		public static Dictionary<string, int> values = new Dictionary<string, int>();

		public static bool HasKey(string key) { return values.ContainsKey(key); }

		public static int GetInt(string key) { int value; return values.TryGetValue(key, out value) ? value : 0; }

		public static void SetInt(string key, int value) { values[key] = value; }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
	}
}
