/*
 * Swings a networked door between a closed and an open yaw angle. Start caches components, sets 3D
 * sound falloff and snaps the door shut with a solid collider. ChangeDoorState, callable as a
 * Photon RPC, flips the open flag, plays the sound and makes the collider a trigger while open.
 * Update eases the rotation toward the matching angle each frame.
 */
using UnityEngine;

public class DoorScript : MonoBehaviour {

	public bool open;  
	public float doorCloseAngle; 
	public float doorOpenAngle = 90.0f;
	public float smooth = 2.0f;
	public PhotonView photonView;
    public Collider col;
    public bool locked;
    AudioSource audioSource;
	void Start ()  
	{
		photonView = GetComponent<PhotonView>();
        audioSource = GetComponent<AudioSource>();
        audioSource.minDistance = 1f;
        audioSource.maxDistance = 8f;
        audioSource.spatialBlend = 1f;
        col = GetComponentInChildren<Collider>();
        if (col == null)
        {
            GetComponent<Collider>();
        }
        this.transform.localRotation = Quaternion.Euler(0f, doorCloseAngle, 0f);
        open = false;
		if (col != null) {
			col.isTrigger = false;
		}
	}

    [PunRPC]
    public void ChangeDoorState()
    {
        if (col == null)
        {
            return;
        }
        // A locked door ignores the call entirely, so no sound plays and its state is unchanged.
        if (locked)
        {
            return;
        }
        open = (open == false);
        GetComponent<AudioSource>().Play();
        if (open)
        {
            // While open the collider is a trigger, so players can pass through it.
            col.isTrigger = true;
        }
        else
        {
            col.isTrigger = false;
        }
     
    }

    void Update ()  
	{
        if (col == null)
        {
            // Without a collider the component disables itself, stopping all further Updates.
            this.enabled = false;
            return;
        }
    if (open)
		{
			Quaternion openRotation = Quaternion.Euler (0, doorOpenAngle, 0);
            // Each frame covers a fraction of the remaining turn; with smooth 2 at 60 fps that is
            // about 3.3%, so the door slows near the target.
            transform.localRotation = Quaternion.Slerp(transform.localRotation, openRotation, smooth * Time.deltaTime);
		} else {
			
			Quaternion closeRotation = Quaternion.Euler (0, doorCloseAngle, 0);
            transform.localRotation = Quaternion.Slerp(transform.localRotation, closeRotation, smooth * Time.deltaTime);
		}
		
	}
}
