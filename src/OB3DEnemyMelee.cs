/*
 * Deals 25 damage to a Player-tagged object it collides with, then ignores that player, keyed by
 * Photon view ID, for a one-second cooldown counted down in Update.
 */
using UnityEngine;
using System.Collections.Generic;

public class OB3DEnemyMelee : MonoBehaviour
{
	private Dictionary<int, float> hitCooldowns = new Dictionary<int, float>();

	void Start ()
	{

    }

    void Update ()
	{
		// Iterates a copy of the keys because setting values while enumerating Keys can invalidate
		// the enumerator.
		foreach(int key in new List<int>(hitCooldowns.Keys))
		{
			if(hitCooldowns[key] > 0 )
				{ hitCooldowns[key] -= Time.deltaTime; }
		}
	}

	void OnEnable()
	{
		// Enabling the component again clears every cooldown.
		hitCooldowns = new Dictionary<int, float>();
	}

	void OnDisable()
	{
			
	}

	void OnCollisionEnter(Collision collision)
    {
        Debug.Log("<color=red>Melee Collision</color>");
        if(collision.gameObject.tag == "Player")
		{
            int pId = collision.gameObject.GetPhotonView().viewID;

			if(hitCooldowns.ContainsKey(pId))
			{
                if (hitCooldowns[pId] > 0) { return; }
                hitCooldowns[pId] = 1;
            }
			else
			{
                hitCooldowns.Add(pId, 1);
            }
			
			collision.gameObject.GetComponent<Player>().TakeDamage(25, false);
			Debug.Log("<color=red>Zombie hit!</color>");
		}
    }
}
