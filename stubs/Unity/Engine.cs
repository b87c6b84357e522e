// Stand-in for Unity's UnityEngine API, written for this project: the player loop that the host
// drives (UnityStandIn.Engine), coroutines, time, input, screen, application, logging and random
// numbers, holding only what the project calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;

namespace UnityStandIn
{
	public static class Engine
	{
		// Set by Application.Quit
		public static bool quit;

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> toStart = new List<MonoBehaviour>(), started = new List<MonoBehaviour>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<UnityEngine.Object> doomed = new List<UnityEngine.Object>();
		internal static double now;
		internal static KeyCode? key;
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

		// Live root GameObjects in creation order
		public static List<GameObject> Roots => objects.FindAll(g => g.t.parent_ == null);

		// Input.GetKeyDown(key) is true during the next frame
		public static void PressKey(KeyCode k) => key = k;

		public static void TurnDevice(DeviceOrientation orientation) => Input.deviceOrientation = orientation;

		// Runs frames until that much game time has passed
		public static void Wait(float seconds)
		{
			double end = now + seconds;
			while (now < end - 1e-6)
				Frame();
		}

		public static void Frame()
		{
			now += Time.deltaTime;
			Coroutine[] running = coroutines.ToArray();
			foreach (MonoBehaviour m in toStart.ToArray())
				if (m.destroyed)
					toStart.Remove(m);
				else if (m.isActiveAndEnabled)
				{
					toStart.Remove(m);
					m.started = true;
					started.Add(m);
					Call(m, "Start");
				}
			foreach (MonoBehaviour m in started.ToArray())
				if (!m.destroyed && m.isActiveAndEnabled)
					Call(m, "Update");
			// Coroutines started during this frame wait for the next one
			foreach (Coroutine c in running)
				if (!c.stopped)
					Step(c);
			while (doomed.Count > 0)
			{
				UnityEngine.Object o = doomed[0];
				doomed.RemoveAt(0);
				if (!o)
					continue;
				if (o is GameObject g)
				{
					g.t.parent_?.children.Remove(g.t);
					Kill(g);
				}
				else if (o is Component c)
				{
					Kill(c);
					c.go.components.Remove(c);
				}
				else
					o.destroyed = true;
			}
			key = null;
		}

		static void Kill(GameObject g)
		{
			foreach (Component c in g.components.ToArray())
				Kill(c);
			g.destroyed = true;
			objects.Remove(g);
			foreach (Transform child in g.t.children.ToArray())
				Kill(child.go);
		}

		static void Kill(Component c)
		{
			if (c is MonoBehaviour m)
			{
				coroutines.FindAll(r => r.owner == m).ForEach(Stop);
				toStart.Remove(m);
				started.Remove(m);
				if (m.awoken)
					Call(m, "OnDestroy");
			}
			c.destroyed = true;
		}

		// Awake, depth first, for the components of an active hierarchy that never ran it
		internal static void Awaken(GameObject g)
		{
			if (!g.activeInHierarchy)
				return;
			foreach (Component c in g.components.ToArray())
				if (c is MonoBehaviour m && !m.awoken && g.activeInHierarchy)
					Awake(m);
			foreach (Transform child in g.t.children.ToArray())
				Awaken(child.go);
		}

		internal static void Awake(MonoBehaviour m)
		{
			m.awoken = true;
			toStart.Add(m);
			Call(m, "Awake");
		}

		// Calls the most-derived declared method of that name; exceptions are logged
		static void Call(MonoBehaviour m, string name)
		{
			if (!methods.TryGetValue((m.GetType(), name), out MethodInfo method))
			{
				for (Type t = m.GetType(); method == null && t != typeof(MonoBehaviour); t = t.BaseType)
					method = t.GetMethod(name, BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes);
				methods[(m.GetType(), name)] = method;
			}
			try
			{
				method?.Invoke(m, null);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogError(e.InnerException);
			}
		}

		// Ends the coroutines of behaviours that are destroyed or inactive
		internal static void Prune()
		{
			foreach (Coroutine c in coroutines.ToArray())
				if (!c.owner || !c.owner.go.activeInHierarchy)
					Stop(c);
		}

		internal static void Stop(Coroutine c)
		{
			if (c == null)
				return;
			c.stopped = true;
			coroutines.Remove(c);
		}

		// Resumes a coroutine whose wait is over, up to its next yield; nested enumerators run inline
		internal static void Step(Coroutine c)
		{
			try
			{
				bool ready = c.wait switch
				{
					WaitForSeconds _ => now >= c.until - 1e-6,
					WaitUntil w => w.predicate(),
					Coroutine other => other.done,
					_ => true
				};
				if (!ready)
					return;
				while (!c.stopped)
				{
					IEnumerator top = c.stack.Peek();
					if (!top.MoveNext())
					{
						c.stack.Pop();
						if (c.stack.Count == 0)
						{
							c.done = true;
							Stop(c);
						}
						continue;
					}
					if (top.Current is IEnumerator nested)
					{
						c.stack.Push(nested);
						continue;
					}
					c.wait = top.Current;
					// A condition that already holds does not wait, as a finished nested enumerator
					if (c.wait is WaitUntil until && until.predicate())
						continue;
					if (c.wait is WaitForSeconds seconds)
						c.until = now + seconds.seconds;
					return;
				}
			}
			catch (Exception e)
			{
				Debug.LogError(e);
				Stop(c);
			}
		}
	}
}

namespace UnityEngine
{
	public sealed class Coroutine
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal object wait;
		internal double until;
		internal bool stopped, done;
	}

	public sealed class WaitForSeconds
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds) => this.seconds = seconds;
	}

	public sealed class WaitUntil
	{
		internal readonly Func<bool> predicate;

		public WaitUntil(Func<bool> predicate) => this.predicate = predicate;
	}

	public static class Time
	{
		public static float time => (float)UnityStandIn.Engine.now;
		/// <summary>
		/// Fixed at 0.02, so each Frame adds exactly that to game time; in Unity, deltaTime is the
		/// measured length of the last frame.
		/// </summary>
		public static float deltaTime => 0.02f;
	}

	public enum KeyCode { Escape = 27 }

	public enum DeviceOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight }

	public enum ScreenOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, AutoRotation }

	public static class Input
	{
		public static DeviceOrientation deviceOrientation { get; internal set; }

		public static bool GetKeyDown(KeyCode key) => UnityStandIn.Engine.key == key;
	}

	public static class Screen
	{
		public static ScreenOrientation orientation { get; set; } = ScreenOrientation.Portrait;
	}

	public static class Application
	{
		public static string dataPath => Setting("UNITY_DATA_PATH", "src");

		/// <summary>
		/// Comes from UNITY_PERSISTENT_DATA_PATH or .run/player, created on each read, instead of
		/// Unity's folder for each platform.
		/// </summary>
		public static string persistentDataPath
		{
			get
			{
				string path = Setting("UNITY_PERSISTENT_DATA_PATH", ".run/player");
				Directory.CreateDirectory(path);
				return path;
			}
		}

		static string Setting(string name, string fallback)
		{
			string value = Environment.GetEnvironmentVariable(name);
			return Path.GetFullPath(string.IsNullOrEmpty(value) ? fallback : value);
		}

		/// <summary>
		/// Only prints and sets Engine.quit; Unity closes the player here.
		/// </summary>
		public static void Quit()
		{
			Console.WriteLine("Application.Quit");
			UnityStandIn.Engine.quit = true;
		}

		/// <summary>
		/// Only prints the URL; Unity opens it.
		/// </summary>
		public static void OpenURL(string url) => Console.WriteLine("Application.OpenURL " + url);
	}

	public static class Debug
	{
		/// <summary>
		/// Writes to standard error rather than to Unity's console and player log.
		/// </summary>
		public static void Log(object message) => Console.Error.WriteLine(message ?? "Null");
		public static void LogError(object message) => Console.Error.WriteLine("Error: " + (message ?? "Null"));
	}

	public static class Random
	{
		static readonly System.Random random = new System.Random();

		// max is excluded
		public static int Range(int min, int max) => random.Next(min, max);
		// max is included
		public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);
	}
}
