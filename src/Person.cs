/*
 * Holds a character's health, poison flag and transform.
 */
#pragma warning disable 0618

using UnityEngine;

[System.Serializable]
public class Person
{
	public int maxHealth = 100;
	public int health = 100;
	public bool poisoned = false;
	public Transform transform;

	public Person()
	{
	}

    public Person(int health, int maxHealth, bool poisoned = false)
    {
		// Health is capped at maxHealth; for example, (150, 100) stores 100.
		this.health = health > maxHealth ? maxHealth : health;
		this.maxHealth = maxHealth;
		this.poisoned = poisoned;
    }
}
