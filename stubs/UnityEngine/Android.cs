// Stand-in for the engine's Android Java bridge, whose Java side (the ad plugin, the player
// activity) isn't here: a static call is printed with its class, method and arguments.
using System;
using System.Linq;

namespace UnityEngine
{
	public class AndroidJavaObject
	{
		readonly string name;
		internal AndroidJavaObject(string name) { this.name = name; }
		public override string ToString() { return name; }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }

		public void CallStatic(string methodName, params object[] args)
		{
			Console.WriteLine("AndroidJavaClass: " + this + "." + methodName + "(" + string.Join(", ", args.Select(a => a ?? "null")) + ")");
		}

		/// <summary>An object standing for that static field.</summary>
		public T GetStatic<T>(string fieldName) where T : AndroidJavaObject
		{
			return (T)new AndroidJavaObject(this + "." + fieldName);
		}
	}
}
