// Stand-in for Opsive Third Person Controller's CharacterHealth as the game modified it (the asset is not
// available here): keeps the health, takes damage (the game's seven-argument Damage) and sends "OnDeath"
// (position, force, attacker) through EventHandler when it reaches zero. No ragdoll, force or animation here.
using System;
using UnityEngine;

namespace Opsive.ThirdPersonController
{
	public class CharacterHealth : MonoBehaviour
	{
		// The inspector's value; the character starts with it.
		public float maxHealth = 100f;
		float currentHealth;

		public float CurrentHealth { get { return currentHealth; } }

		void Awake() { currentHealth = maxHealth; }

		public void Damage(float amount, Vector3 position, Vector3 force)
		{
			Damage(amount, position, force, 0f, null, null, false);
		}

		// The game's added last argument (the shooter aiming down) changes nothing the stand-in keeps.
		public void Damage(float amount, Vector3 position, Vector3 force, float radius, GameObject attacker, GameObject hitGameObject, bool aimedDown)
		{
			if (currentHealth <= 0f) return;
			currentHealth = Math.Max(0f, currentHealth - amount);
			if (currentHealth == 0f) EventHandler.ExecuteEvent<Vector3, Vector3, GameObject>(gameObject, "OnDeath", position, force, attacker);
		}
	}
}
