/// <summary>
/// One inventory slot: an item id (0 is an empty slot) and how many of it. A class, so slots are
/// compared and changed by reference.
/// </summary>
[System.Serializable]
public class InventoryItem
{
	public int name = 0;
	public int count = 0;

	public InventoryItem()
	{
	}

	public InventoryItem(int name, int count)
	{
		this.name = name;
		this.count = count;
	}
}
