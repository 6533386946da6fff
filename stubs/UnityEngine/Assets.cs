// Stand-in for the Unity engine's API (namespace UnityEngine): assets, loaded from the game's
// Resources folder (Assembly-CSharp/Resources, copied beside the assemblies by the build).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public enum TextureFormat { ARGB32 }

	public class Texture : Object { }

	public class Texture2D : Texture
	{
		internal Texture2D() { name = ""; }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this() { }
		public void SetPixel(int x, int y, Color color) { }
		public void Apply() { }
	}

	public class AudioClip : Object { }
	public class Font : Object { }

	public class TextAsset : Object
	{
		public string text { get; internal set; }
	}

	public static class Resources
	{
		static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

		/// <summary>The asset at that path (without its extension), named by the path; null where there is none.</summary>
		public static Object Load(string path)
		{
			Object asset;
			if (loaded.TryGetValue(path, out asset))
				return asset;
			string file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Resources", path);
			if (File.Exists(file + ".txt"))
				asset = new TextAsset { text = File.ReadAllText(file + ".txt") };
			else if (File.Exists(file + ".png"))
				asset = new Texture2D();
			else if (File.Exists(file + ".wav"))
				asset = new AudioClip();
			else if (File.Exists(file + ".ttf"))
				asset = new Font();
			else
				return null;
			asset.name = path;
			return loaded[path] = asset;
		}
	}
}
