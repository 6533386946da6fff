// Stand-in for the Unity engine's API (namespace UnityEngine): the engine's components, plain.
// Nothing is rendered; sound is printed; collision is a box of each collider's object scale.
using System;
using System.Linq;

namespace UnityEngine
{
	public class Shader : Object
	{
		public static Shader Find(string name) { return new Shader { name = name }; }
	}

	public class Material : Object
	{
		public Color color { get; set; } = Color.white;
		public Shader shader { get; set; }
		public Texture mainTexture { get; set; }
	}

	public class Renderer : Component
	{
		Material own;
		public bool enabled { get; set; } = true;
		public Material material { get { return own ?? (own = new Material()); } set { own = value; } }

		// Each copy gets its own material.
		internal override Component CopyFor(GameObject owner)
		{
			var copy = (Renderer)base.CopyFor(owner);
			if (own != null)
				copy.own = new Material { color = own.color, shader = own.shader, mainTexture = own.mainTexture };
			return copy;
		}
	}

	public class Camera : Behaviour
	{
		/// <summary>The scene's first camera.</summary>
		public static Camera mainCamera { get { return EngineHost.Live.Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null); } }
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip { get; set; }
		public bool loop { get; set; }
		public float volume { get; set; } = 1;
		public void Play() { Console.WriteLine("AudioSource: play " + clip + " (volume " + volume + ")"); }
		public void Stop() { Console.WriteLine("AudioSource: stop " + clip); }
		public void PlayOneShot(AudioClip clip) { Console.WriteLine("AudioSource: play once " + clip + " (volume " + volume + ")"); }
	}

	public class ParticleSystem : Component
	{
		double madeAt;
		public float duration = 5;
		internal override void Created() { madeAt = EngineHost.time; }
		/// <summary>True for its duration after it is made.</summary>
		public bool IsAlive() { return EngineHost.time < madeAt + duration - 1e-6; }
	}

	public class Collider : Component
	{
		// How deep this collider, moved to that point, goes into the other on each axis.
		internal float[] Depths(Vector3 at, Collider other)
		{
			Vector3 a = transform.localScale, b = other.transform.localScale, p = other.transform.position;
			return new[] {
				(Math.Abs(a.x) + Math.Abs(b.x)) / 2 - Math.Abs(at.x - p.x),
				(Math.Abs(a.y) + Math.Abs(b.y)) / 2 - Math.Abs(at.y - p.y),
				(Math.Abs(a.z) + Math.Abs(b.z)) / 2 - Math.Abs(at.z - p.z) };
		}

		internal bool Overlaps(Vector3 at, Collider other) { return Depths(at, other).All(depth => depth > 0); }
	}

	public class ControllerColliderHit
	{
		public Collider collider { get; internal set; }
		public Vector3 normal { get; internal set; }
	}

	public class CharacterController : Collider
	{
		/// <summary>
		/// Moves the object, unless the move would make it overlap another live collider: then it
		/// stays put and gets OnControllerColliderHit with that collider and the face's normal.
		/// </summary>
		public void Move(Vector3 motion)
		{
			Vector3 from = transform.position, to = from + motion;
			var other = EngineHost.Live.Where(o => o != gameObject).SelectMany(o => o.components.OfType<Collider>())
				.FirstOrDefault(c => !c.destroyed && Overlaps(to, c) && !Overlaps(from, c));
			if (other == null)
			{
				transform.position = to;
				return;
			}
			// The face hit is on the axis of least overlap.
			float[] depth = Depths(to, other);
			int axis = Array.IndexOf(depth, depth.Min());
			Vector3 p = other.transform.position;
			float[] side = { from.x - p.x, from.y - p.y, from.z - p.z };
			float[] normal = new float[3];
			normal[axis] = side[axis] < 0 ? -1 : 1;
			gameObject.SendMessage("OnControllerColliderHit", new ControllerColliderHit { collider = other, normal = new Vector3(normal[0], normal[1], normal[2]) });
		}
	}
}
