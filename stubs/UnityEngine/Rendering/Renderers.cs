// Stand-in for Unity's renderers and TextMesh (the engine is not available here): nothing is drawn;
// they keep what the code sets and give it back.
using System;
using UnityEngine.Rendering;

namespace UnityEngine
{
	public class Renderer : Component
	{
		[NonSerialized] Material instance;

		public bool enabled { get; set; } = true;
		public Material sharedMaterial { get; set; }
		/// <summary>As in Unity, the first read copies the shared material into one owned by this renderer.</summary>
		public Material material
		{
			get
			{
				if (sharedMaterial != null && !ReferenceEquals(sharedMaterial, instance))
					sharedMaterial = instance = new Material(sharedMaterial);
				return sharedMaterial;
			}
			set { sharedMaterial = instance = value; }
		}
		public ShadowCastingMode shadowCastingMode { get; set; } = ShadowCastingMode.On;
		public bool receiveShadows { get; set; } = true;
		public string sortingLayerName { get; set; } = "Default";
		public int sortingOrder { get; set; }
	}

	public class MeshRenderer : Renderer { }

	public sealed class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }
		public Color color { get; set; } = Color.white;
	}

	public sealed class LineRenderer : Renderer
	{
		public Color startColor { get; set; } = Color.white;
	}

	public sealed class TrailRenderer : Renderer { }

	public sealed class TextMesh : Component
	{
		public string text { get; set; } = "";
	}
}
