// Stand-in for Unity's asset types (the engine is not available here): sprites and clips are blank
// placeholders; materials keep the properties the code sets.
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Sprite : Object
	{
		public Sprite() { }
		public Sprite(string name) { this.name = name; }
	}

	public sealed class AudioClip : Object
	{
		public AudioClip() { }
		public AudioClip(string name) { this.name = name; }
	}

	public sealed class Shader : Object
	{
		/// <summary>
		/// Any name gives a new shader in this stub, and each call gives a different object, unlike
		/// Unity, which returns null for a shader it cannot find.
		/// </summary>
		public static Shader Find(string name) { return new Shader { name = name }; }
		public static void WarmupAllShaders() { }
	}

	public class Material : Object
	{
		readonly Dictionary<string, object> properties = new Dictionary<string, object>();
		public Shader shader { get; set; }
		public int renderQueue { get; set; }
		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }

		public Material(Shader shader) { this.shader = shader; }
		public Material(Material source)
		{
			name = source.name;
			shader = source.shader;
			renderQueue = source.renderQueue;
			foreach (var p in source.properties) properties[p.Key] = p.Value;
		}

		public void SetFloat(string name, float value) { properties[name] = value; }
		public void SetInt(string name, int value) { properties[name] = (float)value; }
		public void SetColor(string name, Color value) { properties[name] = value; }
		public float GetFloat(string name) { object v; return properties.TryGetValue(name, out v) && v is float f ? f : 0f; }
		public Color GetColor(string name) { object v; return properties.TryGetValue(name, out v) && v is Color c ? c : Color.white; }
	}
}
