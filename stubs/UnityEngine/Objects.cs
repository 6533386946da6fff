// Stand-in for the Unity engine's API (namespace UnityEngine): objects, components and messages.
// The engine can't be had here; this is a plain stand-in with the members that the game's scripts
// call, run by EngineHost (Engine.cs) as the engine would run them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	[Flags]
	public enum HideFlags { None = 0, HideAndDontSave = 13 }

	public class Object
	{
		public string name { get; set; }
		public HideFlags hideFlags { get; set; }
		internal bool destroyed;

		// A destroyed object compares equal to null and is false as a bool, as in the engine.
		public static bool operator ==(Object a, Object b)
		{
			bool aNull = (object)a == null || a.destroyed, bNull = (object)b == null || b.destroyed;
			return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return o != null; }
		public override bool Equals(object other) { return ReferenceEquals(this, other) || other == null && destroyed; }
		public override int GetHashCode() { return base.GetHashCode(); }
		public override string ToString() { return name; }

		public static void Destroy(Object obj) { EngineHost.Destroy(obj, 0); }
		public static void Destroy(Object obj, float t) { EngineHost.Destroy(obj, t); }
		public static void DontDestroyOnLoad(Object target) { ((target as Component)?.gameObject ?? (GameObject)target).kept = true; }
		/// <summary>
		/// Only a GameObject can be copied here; any other Object throws InvalidCastException,
		/// whereas Unity also clones a component, together with its object, or an asset.
		/// </summary>
		public static Object Instantiate(Object original) { return EngineHost.Instantiate((GameObject)original, null, null); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return EngineHost.Instantiate((GameObject)original, position, rotation);
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool inScene, kept;
		public string tag { get; set; } = "Untagged";
		/// <summary>
		/// Nothing reads this flag: an inactive object still gets Update and OnGUI and Find still
		/// sees it, unlike Unity, where its scripts stop and Find skips it.
		/// </summary>
		public bool active { get; set; } = true;
		public Transform transform { get; }

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, true) { }
		internal GameObject(string name, bool inScene)
		{
			this.name = name;
			transform = new Transform { gameObject = this };
			if (inScene)
				EngineHost.Add(this);
		}

		public Renderer renderer { get { return GetComponent<Renderer>(); } }

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(string className)
		{
			Type type = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(className) ?? a.GetType("UnityEngine." + className)).FirstOrDefault(t => t != null);
			return AddComponent(type);
		}
		internal Component AddComponent(Type type)
		{
			var component = (Component)Activator.CreateInstance(type, true);
			component.gameObject = this;
			components.Add(component);
			if (inScene)
				component.Created();
			return component;
		}

		public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }
		public Component GetComponent(Type type) { return components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c)); }

		public void SendMessage(string methodName) { SendMessage(methodName, null); }
		/// <summary>
		/// A message that no behaviour has is silently dropped; Unity's default, RequireReceiver,
		/// logs an error.
		/// </summary>
		public void SendMessage(string methodName, object value)
		{
			foreach (var behaviour in components.OfType<MonoBehaviour>().ToList())
				if (!behaviour.destroyed)
					behaviour.Call(methodName, value == null ? new object[0] : new[] { value });
		}

		public static GameObject Find(string name) { return EngineHost.Live.FirstOrDefault(o => o.name == name); }
		/// <summary>
		/// Any tag string is accepted; Unity throws for a tag not defined in the project.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag) { return EngineHost.Live.Where(o => o.tag == tag).ToArray(); }
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public Renderer renderer { get { return gameObject.renderer; } }
		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }
		public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
		public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }
		public Component GetComponent(Type type) { return gameObject.GetComponent(type); }

		// Called when the component comes alive in the scene (added, or copied by Instantiate).
		internal virtual void Created() { }
		internal virtual void Removed() { }
		internal virtual Component CopyFor(GameObject owner)
		{
			var copy = (Component)MemberwiseClone();
			copy.gameObject = owner;
			return copy;
		}
	}

	public class Transform : Component
	{
		public Vector3 position { get; set; }
		public Quaternion rotation { get; set; } = Quaternion.identity;
		public Vector3 localScale { get; set; } = new Vector3(1, 1, 1);
		public void Rotate(Vector3 axis, float angle) { rotation = rotation * Quaternion.AngleAxis(angle, axis); }
	}

	public class Behaviour : Component
	{
		/// <summary>
		/// Setting this sends no OnEnable or OnDisable here, unlike Unity.
		/// </summary>
		public bool enabled { get; set; } = true;
	}

	public class Coroutine { }

	public class MonoBehaviour : Behaviour
	{
		internal bool started;
		static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

		public static void print(object message) { Debug.Log(message); }

		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
		public Coroutine StartCoroutine(string methodName, object value)
		{
			var routine = Call(methodName, value == null ? new object[0] : new[] { value }) as IEnumerator;
			if (routine != null)
				EngineHost.StartRoutine(this, methodName, routine);
			return new Coroutine();
		}
		public void StopCoroutine(string methodName) { EngineHost.StopRoutines(this, methodName); }
		public void InvokeRepeating(string methodName, float time, float repeatRate) { EngineHost.AddInvoke(this, methodName, time, repeatRate); }
		public void CancelInvoke(string methodName) { EngineHost.CancelInvokes(this, methodName); }

		// Messages are found by name, private ones too; a behaviour without the method ignores it.
		internal object Call(string name, params object[] args)
		{
			string key = GetType().FullName + "." + name + "/" + args.Length;
			MethodInfo method;
			if (!methods.TryGetValue(key, out method))
			{
				for (Type t = GetType(); method == null && t != typeof(MonoBehaviour); t = t.BaseType)
					method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.FirstOrDefault(m => m.Name == name && m.GetParameters().Length == args.Length);
				methods[key] = method;
			}
			if (method == null)
				return null;
			try
			{
				return method.Invoke(this, args);
			}
			catch (TargetInvocationException e)
			{
				Console.Error.WriteLine("Exception in " + GetType().Name + "." + name + ": " + e.InnerException);
				return null;
			}
		}

		/// <summary>
		/// Sends Awake only; Unity also sends OnEnable just after it.
		/// </summary>
		internal override void Created()
		{
			EngineHost.behaviours.Add(this);
			Call("Awake");
		}
		/// <summary>
		/// Sends OnDisable only; Unity follows it with OnDestroy.
		/// </summary>
		internal override void Removed() { Call("OnDisable"); }
		internal override Component CopyFor(GameObject owner)
		{
			var copy = (MonoBehaviour)base.CopyFor(owner);
			copy.started = false;
			return copy;
		}
	}
}
