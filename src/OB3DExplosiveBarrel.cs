using UnityEngine;

/// <summary>
/// An explosive barrel (tag "嘣"). A shot makes the shooter spawn the explosion and send Die, after
/// which the barrel is gone on every client.
/// </summary>
public class OB3DExplosiveBarrel : Photon.MonoBehaviour
{
	[PunRPC]
	public void Die()
	{
		tag = "Untagged";
		gameObject.SetActive(false);
	}
}
