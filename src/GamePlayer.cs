/*
 * Keeps each player's state on top of Person's health fields: the chosen character, inventory,
 * camera settings, perk flags, hold and invulnerability timers, and kill and shot counts.
 */
using UnityEngine;

[System.Serializable]
public class GamePlayer : Person
{
    public int character = 0;
    public string name = "User";
    public InventorySystem inventory = new InventorySystem();
    public Vector3 cameraPos = Vector3.zero;
    public float cameraDistance = 1.5f;
    public bool cameraFollowsPlayer = true;
    public bool flashlight = true;
    public bool lockpick = false;
    public bool lucky = false;
    public bool healing = false;
    public bool blockPlayerAction = false;
    public float holdTime = 0;
    public float invulnTime = 0;
    public Zombie holdZombie = null;
    public int kills = 0;
    public int shotsFired = 0;
    public int shotsHitValid = 0;
    public bool mainPlayer;

    public GamePlayer() : base() { }
    /// <summary>
    /// Passes to Person, which caps health at maxHealth.
    /// </summary>
    public GamePlayer(int health, int maxHealth, bool poisoned = false) : base(health, maxHealth, poisoned) { }
}
