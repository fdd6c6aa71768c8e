// Stand-in for ExaGames' floating text effect (the asset is not available here): Create makes the
// text object under its parent at the given offset; it keeps its text and type, and removes itself
// after its duration (0: it stays). Nothing is drawn.
using UnityEngine;

namespace ExaGames.Common.FloatingTextEffect
{
	public enum Types { GENERIC }

	public class FloatingTextEffect : MonoBehaviour
	{
		public string text;
		public Types type;
		public float duration;

		public static FloatingTextEffect Create(string name, Vector3 position, string text, Types type, float duration, Transform parent)
		{
			GameObject go = new GameObject(name);
			go.transform.SetParent(parent, false);
			go.transform.localPosition = position;
			FloatingTextEffect effect = go.AddComponent<FloatingTextEffect>();
			effect.text = text;
			effect.type = type;
			effect.duration = duration;
			if (duration > 0f) Destroy(go, duration);
			return effect;
		}
	}
}
