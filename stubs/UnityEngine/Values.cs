// Stand-in for the Unity engine: vectors, Mathf, Random, Time, Input, Debug, LayerMask, Application and SceneManager.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x, y;

		public Vector2(float x, float y)
		{
			this.x = x;
			this.y = y;
		}

		public static Vector2 zero => new Vector2(0f, 0f);
		public static Vector2 right => new Vector2(1f, 0f);

		public float SqrMagnitude() => x * x + y * y;

		public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
		public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
		public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
		public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
		public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0f);
	}

	public struct Vector3
	{
		public float x, y, z;

		public Vector3(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 zero => new Vector3(0f, 0f, 0f);

		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
	}

	public static class Mathf
	{
		public static float Abs(float f) => Math.Abs(f);
		public static float Sign(float f) => f >= 0f ? 1f : -1f;
		public static float Lerp(float a, float b, float t) => a + (b - a) * Math.Clamp(t, 0f, 1f);
		public static float Floor(float f) => MathF.Floor(f);
	}

	public static class Random
	{
		private static readonly System.Random random = new System.Random();

		public static int Range(int min, int max) => random.Next(min, max);
	}

	public static class Time
	{
		public static float deltaTime;
		public static float timeScale = 1f;
		public static float fixedDeltaTime = 0.02f;
		public static float realtimeSinceStartup => (float)Host.realTime;
	}

	public static class Input
	{
		private static HashSet<string> held = new HashSet<string>(), last = new HashSet<string>(), next = new HashSet<string>();
		private static float horizontal, nextHorizontal;

		// The host: what is held from the next frame on.
		public static void Hold(float horizontalAxis, params string[] buttons)
		{
			nextHorizontal = horizontalAxis;
			next = new HashSet<string>(buttons);
		}

		internal static void Advance()
		{
			last = held;
			held = next;
			horizontal = nextHorizontal;
		}

		/// <summary>
		/// An unknown button name gives false here, unlike Unity, which throws for a button not set
		/// up in its input settings.
		/// </summary>
		public static bool GetButton(string buttonName) => held.Contains(buttonName);
		public static bool GetButtonDown(string buttonName) => held.Contains(buttonName) && !last.Contains(buttonName);
		public static bool GetButtonUp(string buttonName) => last.Contains(buttonName) && !held.Contains(buttonName);
		public static float GetAxis(string axisName) => axisName == "Horizontal" ? horizontal : 0f;
	}

	public static class Debug
	{
		public static void Log(object message) => Console.WriteLine(message);
		public static void LogWarning(object message) => Console.WriteLine(message);
	}

	public struct LayerMask
	{
		private static readonly Dictionary<string, int> layers = new Dictionary<string, int>();

		/// <summary>
		/// An unknown name gets the next free layer from 8 up here, unlike Unity, which returns -1
		/// for a layer that is not defined.
		/// </summary>
		public static int NameToLayer(string layerName) => layers.TryGetValue(layerName, out int layer) ? layer : layers[layerName] = 8 + layers.Count;
	}

	public static class Application
	{
		public static event Action quitting;

		public static void Quit() => quitting?.Invoke();
	}
}

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		// A script's load happens at the end of the frame.
		public static void LoadScene(string sceneName) => Host.sceneToLoad = sceneName;
	}
}
