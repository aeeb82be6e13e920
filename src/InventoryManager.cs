/*
 * Keeps the player's list of inventory entries and tracks the selected and in-use entries.
 * AddInventory appends new entries, tells Woody's HUD once per entry and initializes each one.
 * RemoveInventory drops the first entry of a type and tells the HUD once.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class InventoryManager : Actor
{
    public List<Inventory> InventoryItems;
    public bool FirstInventoryItem;

    protected Inventory _CurrentInventory;

    internal Inventory UsedInventory;

    internal Inventory CurrentInventory
    {
        get { return _CurrentInventory; }
    }

    internal void AddInventory(Inventory[] newInventoryItems)
    {
        // The whole batch is already in the list before the first HUD call.
        InventoryItems.AddRange(newInventoryItems);
        for (int i = 0; i < newInventoryItems.Length; i++)
        {
            GameInfo.Instance.Woody.HUD.OnInventoryAdded();
            newInventoryItems[i].Initialize();
        }
    }

    internal void SetCurrentInventory(Inventory inventory)
    {
        _CurrentInventory = inventory;
    }

    internal bool IsUsingInventory(InventoryType RequiredInventory)
    {
        // With no entry in use, no type counts as being used.
        if (UsedInventory == null)
            return false;
        return UsedInventory.Type == RequiredInventory;
    }

    internal bool HasInventory(InventoryType RequiredInventory)
    {
        for (int i = 0; i < InventoryItems.Count; i++)
        {
            if (InventoryItems[i].Type == RequiredInventory)
                return true;
        }
        return false;
    }

    internal void RemoveInventory(InventoryType RequiredInventory)
    {
        // Only the first matching entry is removed; a type that is not present changes nothing and
        // does not notify the HUD.
        for (int i = 0; i < InventoryItems.Count; i++)
        {
            if (InventoryItems[i].Type == RequiredInventory)
            {
                GameInfo.Instance.Woody.HUD.OnInventoryRemoved();
                InventoryItems.RemoveAt(i);
                return;
            }
        }
    }
}
