// Stand-in for Opsive Third Person Controller's shooting as the game modified it (the asset is not available
// here): one round from the game's equipped inventory item, then the game's shot from the gun's fire point.
using UnityEngine;

namespace Opsive.ThirdPersonController
{
	public partial class RigidbodyCharacterController
	{
		partial void Fire(Inventory inventory, Transform firePoint)
		{
			Player owner = GetComponent<Player>();
			if (owner == null) return;
			InventorySystem items = owner.player.inventory;
			// Nothing equipped in the game's slots 0..7, or no rounds left: no shot.
			if (items.equippedItem < 0 || items.equippedItem > 7 || items.items[items.equippedItem].count <= 0) return;
			items.items[items.equippedItem].count--;
			inventory.UseItem(inventory.CurrentItemType, 1);
			owner.FireWeaponLogic(firePoint);
		}
	}
}
