// Stand-in for Unity's UnityEngine.EventSystems.UIBehaviour (the engine is not available here): the base of
// the UI components, with the messages they override. UI objects get a RectTransform, as in Unity.
namespace UnityEngine.EventSystems
{
	public abstract class UIBehaviour : MonoBehaviour
	{
		internal override void OnAdded()
		{
			if (!(transform is RectTransform)) gameObject.AddComponent(typeof(RectTransform));
		}

		protected virtual void OnEnable() { }
		protected virtual void OnDisable() { }
		protected virtual void OnRectTransformDimensionsChange() { }
	}
}
