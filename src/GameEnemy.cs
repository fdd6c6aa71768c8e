/// <summary>
/// An enemy's state, as GamePlayer is a player's. Health is capped at maxHealth by Person.
/// </summary>
[System.Serializable]
public class GameEnemy : Person
{
	public int type = 0;
	public int speed = 0;
	public float detectionRadius = 0f;
	public bool playerDetected = false;
	public InventoryItem[] dropItems;
	public float holdingTime = 0f;
	public bool isHoldingPlayer = false;
	public Player holdingPlayer = null;

	public GameEnemy(int type, int health, int maxHealth, int speed, float detectionRadius, bool playerDetected, bool poisoned, InventoryItem[] dropItems) : base(health, maxHealth, poisoned)
	{
		this.type = type;
		this.speed = speed;
		this.detectionRadius = detectionRadius;
		this.playerDetected = playerDetected;
		this.dropItems = dropItems;
	}
}
