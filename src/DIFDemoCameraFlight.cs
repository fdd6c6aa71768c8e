/*
 * Flies the camera: the movement axes slide it along its right and forward at camSpeed per second,
 * and holding Fire2 turns it with the mouse.
 */
using UnityEngine;

public class DIFDemoCameraFlight: MonoBehaviour 
{
	[Range(1.0f, 100.0f)]
	public float camSpeed = 12.0f;

	[Range(1.0f, 100.0f)]
	public float camAngularSpeed = 3.0f;

	// Update is called once per frame
	void Update () 
	{
		//Translation
		transform.position += this.transform.right * Input.GetAxis("Horizontal") * camSpeed * Time.deltaTime + this.transform.forward * Input.GetAxis("Vertical") * camSpeed * Time.deltaTime;

		//Rotation
		if (Input.GetAxis("Fire2") > 0.0f)
		{
			this.transform.Rotate(0f, Input.GetAxis("Mouse X") * camAngularSpeed, 0f, Space.World);
			// Pitch turns about the camera's own axis and yaw about world up, so the camera does
			// not roll.
			this.transform.Rotate(-Input.GetAxis("Mouse Y") * camAngularSpeed, 0f, 0f, Space.Self);
		}
	}
}
