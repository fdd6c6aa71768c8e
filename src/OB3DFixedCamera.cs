using UnityEngine;

/// <summary>
/// A fixed camera: it stands where locationObj is and turns to face faceObj.
/// </summary>
public class OB3DFixedCamera : MonoBehaviour
{
	public GameObject faceObj;
	public GameObject locationObj;

	void LateUpdate()
	{
		if (locationObj != null)
		{
			transform.position = locationObj.transform.position;
		}
		if (faceObj != null)
		{
			transform.LookAt(faceObj.transform);
		}
	}
}
