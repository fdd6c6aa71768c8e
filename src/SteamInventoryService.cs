using System.Collections.Generic;
using Steamworks;
using UnityEngine;

// Keeps the player's Steam inventory items, read from Steam each time the service is enabled.
public class SteamInventoryService : MonoBehaviour
{
    // One item instance in the player's Steam inventory.
    public class Entry
    {
        public SteamItemDetails_t item;
    }

    private List<Entry> inventory = new List<Entry>();
    private SteamInventoryResult_t allItemsResult = SteamInventoryResult_t.Invalid;

    // Kept in a field so the registration lasts as long as this component.
    protected Callback<SteamInventoryResultReady_t> m_InventoryResultReady;

    private void OnEnable()
    {
        // Without Steam nothing is owned, so the inventory stays empty.
        if (!SteamManager.Initialized)
            return;

        m_InventoryResultReady = Callback<SteamInventoryResultReady_t>.Create(OnInventoryResultReady);
        SteamInventory.GetAllItems(out allItemsResult);
    }

    // The items requested in OnEnable have arrived and replace the list.
    private void OnInventoryResultReady(SteamInventoryResultReady_t pCallback)
    {
        // Results of other requests are not ours.
        if (pCallback.m_handle.m_SteamInventoryResult != allItemsResult.m_SteamInventoryResult)
            return;

        inventory.Clear();
        uint count = 0;
        if (pCallback.m_result == EResult.k_EResultOK && SteamInventory.GetResultItems(allItemsResult, null, ref count))
        {
            SteamItemDetails_t[] items = new SteamItemDetails_t[count];
            SteamInventory.GetResultItems(allItemsResult, items, ref count);
            foreach (SteamItemDetails_t details in items)
            {
                inventory.Add(new Entry { item = details });
            }
        }
        SteamInventory.DestroyResult(allItemsResult);
        allItemsResult = SteamInventoryResult_t.Invalid;
    }

    // Every item instance the player owns; one entry per instance, so a definition may appear more than once.
    public List<Entry> GetInventory()
    {
        return inventory;
    }

    // Whether the player owns at least one item of this Steam item definition.
    public bool DoesPlayerHaveItem(int itemDefinition)
    {
        foreach (Entry entry in inventory)
        {
            if (entry.item.m_iDefinition.m_SteamItemDef == itemDefinition)
                return true;
        }
        return false;
    }
}
