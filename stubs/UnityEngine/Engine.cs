// Stand-in for the Unity engine (a host program that can't be had here): it runs the scripts as the
// engine would, frame by frame (Start, Update, invokes, coroutines, OnGUI, then destroys and scene
// loads), and lets a host (example/, tests/) build scenes, feed input and read the screen.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	/// <summary>What one GUI call of the last frame showed: its kind, rect, texture name or text.</summary>
	public class GuiElement
	{
		public string Kind, Texture, Text;
		public Rect Rect;
		public override string ToString()
		{
			return string.Format("{0} [{1},{2} {3}x{4}]{5}{6}", Kind, Rect.x, Rect.y, Rect.width, Rect.height,
				Texture == null ? "" : " " + (Texture == "" ? "(blank)" : Texture), Text == null ? "" : " \"" + Text + "\"");
		}
	}

	public static class EngineHost
	{
		public const float FrameTime = 1f / 30f;

		/// <summary>Builds the scene of that name from the project's classes; a name it lacks loads empty.</summary>
		public static Action<string> BuildScene;
		public static string PersistentDataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "unity-game");
		public static int FrameCount { get { return frame; } }
		public static IList<GuiElement> ScreenView { get { return lastScreen; } }

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static int frame;
		internal static double time, deltaTime;
		internal static float timeScale = 1;
		internal static string loadedLevelName = "";
		internal static HashSet<KeyCode> keys = new HashSet<KeyCode>(), queuedKeys = new HashSet<KeyCode>();
		internal static Vector2? click, queuedClick;
		internal static string typed, queuedText;
		internal static List<GuiElement> screen = new List<GuiElement>();
		static List<GuiElement> lastScreen = new List<GuiElement>();

		class Routine { public MonoBehaviour owner; public string name; public IEnumerator body; public double until; public AsyncOperation operation; public int yieldFrame; }
		class Invoke { public MonoBehaviour owner; public string name; public double next; public float rate; }
		static readonly List<Routine> routines = new List<Routine>();
		static readonly List<Invoke> invokes = new List<Invoke>();
		static readonly List<KeyValuePair<Object, double>> destroys = new List<KeyValuePair<Object, double>>();
		static AsyncOperation loading;
		static string loadingName;
		static int loadingFrame;

		internal static IEnumerable<GameObject> Live { get { return objects.Where(o => !o.destroyed); } }
		internal static void Add(GameObject obj) { objects.Add(obj); obj.inScene = true; }

		/// <summary>A template outside the scene, for Instantiate: it gets no messages and Find does not see it.</summary>
		public static GameObject NewPrefab(string name) { return new GameObject(name, false); }

		public static void PressKey(KeyCode key) { queuedKeys.Add(key); }
		public static void Type(string text) { queuedText += text; }
		public static void Click(float x, float y) { queuedClick = new Vector2(x, y); }

		/// <summary>Clicks, in the next frame, the middle of the button last drawn with that texture.</summary>
		public static bool ClickButton(string textureName)
		{
			var button = lastScreen.FirstOrDefault(e => e.Kind == "button" && e.Texture == textureName);
			if (button == null)
				return false;
			Click(button.Rect.x + button.Rect.width / 2, button.Rect.y + button.Rect.height / 2);
			return true;
		}

		public static void Run(float seconds)
		{
			for (int i = 0, n = (int)Math.Round(seconds / FrameTime); i < n; i++)
				Frame();
		}

		public static void Frame()
		{
			frame++;
			deltaTime = FrameTime * timeScale;
			time += deltaTime;
			keys = queuedKeys; queuedKeys = new HashSet<KeyCode>();
			click = queuedClick; queuedClick = null;
			typed = queuedText; queuedText = null;

			for (int i = 0; i < behaviours.Count; i++)
				if (!behaviours[i].started && !behaviours[i].destroyed)
				{
					behaviours[i].started = true;
					behaviours[i].Call("Start");
				}
			foreach (var b in behaviours.ToList())
				if (b.started && b.enabled && !b.destroyed)
					b.Call("Update");

			foreach (var call in invokes.ToList())
				while (invokes.Contains(call) && !call.owner.destroyed && call.next <= time + 1e-6)
				{
					call.next += call.rate;
					call.owner.Call(call.name);
				}

			foreach (var r in routines.ToList())
				if (routines.Contains(r) && r.yieldFrame < frame && r.until <= time + 1e-6 && (r.operation == null || r.operation.isDone))
					Step(r);

			// As in the engine, OnGUI runs once for the frame's input event, then again to paint.
			if (click != null || typed != null)
				OnGUI();
			click = null;
			typed = null;
			OnGUI();
			lastScreen = screen;

			foreach (var d in destroys.ToList())
				if (d.Value <= time + 1e-6)
				{
					destroys.Remove(d);
					Remove(d.Key);
				}
			if (loading != null && frame >= loadingFrame)
				LoadScene();
		}

		static void OnGUI()
		{
			screen = new List<GuiElement>();
			GUI.BeginFrame();
			foreach (var b in behaviours.ToList())
				if (b.started && b.enabled && !b.destroyed)
					b.Call("OnGUI");
		}

		internal static void Destroy(Object obj, float delay)
		{
			if ((object)obj != null)
				destroys.Add(new KeyValuePair<Object, double>(obj, delay > 0 ? time + delay : double.MinValue));
		}

		static void Remove(Object obj)
		{
			if (obj.destroyed)
				return;
			obj.destroyed = true;
			var go = obj as GameObject;
			var gone = obj is GameObject ? go.components.ToList() : obj is Component ? new List<Component> { (Component)obj } : new List<Component>();
			foreach (var c in gone)
			{
				c.destroyed = true;
				c.gameObject.components.Remove(c);
				if (c.gameObject.inScene)
					c.Removed();
			}
			objects.Remove(go);
			behaviours.RemoveAll(b => b.destroyed);
			routines.RemoveAll(r => r.owner.destroyed);
			invokes.RemoveAll(i => i.owner.destroyed);
		}

		internal static GameObject Instantiate(GameObject original, Vector3? position, Quaternion? rotation)
		{
			var copy = new GameObject(original.name + "(Clone)") { tag = original.tag };
			copy.transform.position = position ?? original.transform.position;
			copy.transform.rotation = rotation ?? original.transform.rotation;
			copy.transform.localScale = original.transform.localScale;
			copy.components.AddRange(original.components.Select(c => c.CopyFor(copy)));
			foreach (var c in copy.components.ToList())
				c.Created();
			return copy;
		}

		internal static void StartRoutine(MonoBehaviour owner, string name, IEnumerator body)
		{
			var r = new Routine { owner = owner, name = name, body = body };
			routines.Add(r);
			Step(r);
		}

		// Runs the coroutine to its next yield, which says when it resumes.
		static void Step(Routine r)
		{
			bool more;
			try
			{
				more = r.body.MoveNext();
			}
			catch (Exception e)
			{
				Console.Error.WriteLine("Exception in coroutine " + r.name + ": " + e);
				more = false;
			}
			if (!more || !routines.Contains(r))
			{
				routines.Remove(r);
				return;
			}
			var wait = r.body.Current as WaitForSeconds;
			r.until = wait != null ? time + wait.seconds : 0;
			r.operation = r.body.Current as AsyncOperation;
			r.yieldFrame = frame;
		}

		internal static void StopRoutines(MonoBehaviour owner, string name) { routines.RemoveAll(r => r.owner == owner && r.name == name); }
		internal static void AddInvoke(MonoBehaviour owner, string name, float delay, float rate)
		{
			invokes.Add(new Invoke { owner = owner, name = name, next = time + delay, rate = rate });
		}
		internal static void CancelInvokes(MonoBehaviour owner, string name) { invokes.RemoveAll(i => i.owner == owner && i.name == name); }

		// The scene changes at the end of the next frame.
		internal static AsyncOperation LoadLevelAsync(string name)
		{
			loading = new AsyncOperation();
			loadingName = name;
			loadingFrame = frame + 1;
			return loading;
		}

		static void LoadScene()
		{
			var operation = loading;
			loading = null;
			foreach (var obj in objects.Where(o => !o.kept).ToList())
				Remove(obj);
			loadedLevelName = loadingName;
			BuildScene?.Invoke(loadingName);
			operation.isDone = true;
		}

		/// <summary>Ends every object, kept ones too, and starts time and input afresh (for tests).</summary>
		public static void Reset()
		{
			foreach (var obj in objects.ToList())
				Remove(obj);
			routines.Clear(); invokes.Clear(); destroys.Clear();
			loading = null;
			frame = 0; time = deltaTime = 0; timeScale = 1;
			loadedLevelName = "";
			queuedKeys.Clear(); queuedClick = null; queuedText = null;
			lastScreen = new List<GuiElement>();
			Random.generator = new System.Random(1);
		}
	}
}
