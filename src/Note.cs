using UnityEngine;

/// <summary>
/// A readable note (tag "Note"): its pages, shown by NoteController.
/// </summary>
public class Note : MonoBehaviour
{
	public string[] content;
	public bool viewed = false;
	public int difficulty = 99;
}
