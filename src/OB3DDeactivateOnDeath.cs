/*
 * Polls the parent CharacterHealth each frame. The first time health is zero or below, it waits
 * half a second, then freezes this Rigidbody's rotation and disables its Collider.
 */
using Opsive.ThirdPersonController;
using System.Collections;
using UnityEngine;
 
 public class OB3DDeactivateOnDeath : MonoBehaviour
 {
	private CharacterHealth health;
	private bool ran;

	void Awake()
	{
		health = GetComponentInParent<CharacterHealth>();
	}

	void Update ()
	{
		if(!ran && health.CurrentHealth <= 0)
		{
			StartCoroutine(FadeOut());
			ran = true;
		}
	}

	IEnumerator FadeOut()
	{
		yield return new WaitForSeconds(0.5f);

		GetComponent<Rigidbody>().freezeRotation = true;
		GetComponent<Collider>().enabled = false;
	}
}
