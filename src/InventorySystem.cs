using UnityEngine;

/// <summary>
/// A player's slots. Every slot holds an item object (an empty one has name 0); only the first
/// inventorySize slots are usable. equippedItem and selectedItem are slot indices, -1 for none.
/// </summary>
[System.Serializable]
public class InventorySystem
{
	public InventoryItem[] items = new InventoryItem[GameManager.maxInventory];
	public int inventorySize = 4;
	public int equippedItem = -1;
	public int selectedItem = -1;
	public int multiplayerState = 0;
	public int multiplayerWeapon = 0;

	public InventorySystem()
	{
		for (int i = 0; i < items.Length; i++)
		{
			items[i] = new InventoryItem();
		}
	}

	/// <summary>
	/// True when a usable slot is empty, or, for ammo, a usable slot holds a stack of the same ammo
	/// below its combined maximum (the places Player.AddItemToInventory fills).
	/// </summary>
	public bool IsThereRoom(int name)
	{
		int maxAmmo = Object.FindObjectOfType<GameManager>().GetMaxCombinedAmmo(name);
		for (int i = 0; i < inventorySize && i < items.Length; i++)
		{
			if (items[i].name == 0 || (maxAmmo > 0 && items[i].name == name && items[i].count < maxAmmo))
			{
				return true;
			}
		}
		return false;
	}
}
