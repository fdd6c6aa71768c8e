// Stand-in for Opsive Third Person Controller's Inventory, ItemType and ShootableWeapon (the asset is not
// available here): the character's item types in item-index order, their loaded and unloaded counts, and the
// equipped one; a gun is an object below the character that names its item type and its fire point.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Opsive.ThirdPersonController
{
	// An asset in Unity (ScriptableObject); here a named object.
	public class ItemType : UnityEngine.Object { }

	public class ShootableWeapon : MonoBehaviour
	{
		public ItemType itemType;
		public Transform firePoint;
	}

	public class Inventory : MonoBehaviour
	{
		// The inspector's list: EquipItem and GetAvailableItems use its indices.
		public List<ItemType> itemTypes = new List<ItemType>();
		Dictionary<ItemType, int> loaded = new Dictionary<ItemType, int>(), unloaded = new Dictionary<ItemType, int>();
		int current = -1;

		public ItemType CurrentItemType { get { return current >= 0 && current < itemTypes.Count ? itemTypes[current] : null; } }

		public void EquipItem(int itemIndex)
		{
			if (itemIndex >= 0 && itemIndex < itemTypes.Count) current = itemIndex;
		}

		public void UnequipCurrentItem() { current = -1; }

		public void GetAvailableItems(ref List<ItemType> items)
		{
			items.Clear();
			items.AddRange(itemTypes);
		}

		public void SetItemCount(ItemType itemType, int loadedCount, int unloadedCount)
		{
			loaded[itemType] = loadedCount;
			unloaded[itemType] = unloadedCount;
		}

		public int GetItemCount(ItemType itemType, bool loadedCount)
		{
			int count;
			return (loadedCount ? loaded : unloaded).TryGetValue(itemType, out count) ? count : 0;
		}

		// Takes from the loaded count.
		public void UseItem(ItemType itemType, int amount)
		{
			loaded[itemType] = Math.Max(0, GetItemCount(itemType, true) - amount);
		}
	}
}
