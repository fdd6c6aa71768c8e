// Stand-in for Unity's UnityEngine.UI graphics (the engine is not available here): Graphic, MaskableGraphic,
// Text and Image keep what the code sets (text, colour, font size, sprite, material) and give it back.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public abstract class Graphic : UIBehaviour
	{
		static Material defaultGraphicMaterial;
		static Graphic() { Host.OnReset(() => defaultGraphicMaterial = null); }

		Material materialValue;

		public Color color { get; set; } = Color.white;

		// Without a material of its own a graphic draws with the shared default UI material.
		public Material material
		{
			get
			{
				if (materialValue != null) return materialValue;
				if (defaultGraphicMaterial == null) defaultGraphicMaterial = new Material(Shader.Find("UI/Default"));
				return defaultGraphicMaterial;
			}
			set { materialValue = value; }
		}
	}

	public abstract class MaskableGraphic : Graphic { }

	public class Text : MaskableGraphic
	{
		string textValue = "";

		public string text { get { return textValue; } set { textValue = value ?? ""; } }
		public int fontSize { get; set; } = 14;
		public bool supportRichText { get; set; } = true;
	}

	public class Image : MaskableGraphic
	{
		public Sprite sprite { get; set; }
	}
}
