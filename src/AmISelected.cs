using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// On a dropdown's list item: selected while it holds the selection (so while its dropdown is
/// open), pointerOnMe while the pointer is over it.
/// </summary>
public class AmISelected : MonoBehaviour, ISelectHandler, IDeselectHandler, IPointerEnterHandler, IPointerExitHandler
{
	public bool selected = false;
	public bool pointerOnMe = false;

	public void OnSelect(BaseEventData eventData)
	{
		selected = true;
	}

	public void OnDeselect(BaseEventData eventData)
	{
		selected = false;
	}

	public void OnPointerEnter(PointerEventData eventData)
	{
		pointerOnMe = true;
	}

	public void OnPointerExit(PointerEventData eventData)
	{
		pointerOnMe = false;
	}
}
