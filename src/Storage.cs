/*
 * Keeps a list of item stacks in which Storage's own methods hold one entry per item, because
 * AddItem merges into an existing entry. HasItem checks that entry against a requested count.
 * RemoveItem subtracts from it and drops the entry once it reaches zero or below.
 */
using System.Collections.Generic;
using UnityEngine;

namespace StrongerTogether
{
    [System.Serializable]
    public struct ItemStack
    {
        public Item item;
        public int count;

    }

    public class Storage : MonoBehaviour
    {
        public List<ItemStack> inventory { get; private set; } = new List<ItemStack>();

        public bool HasItem(Item item, int count)
        {
            if(count == 0) // just performance handling
            {
                return true;
            }

            // The first matching entry decides the result, and a missing item or a smaller count
            // returns false; for example, 3 stored against a request of 4 is false.
            foreach(var entry in inventory)
            {
                if(entry.item == item)
                {
                    if(entry.count >= count)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        public void AddItem(Item item, int count)
        {
            for(int i = 0; i < inventory.Count; i++)
            {
                if(inventory[i].item == item)
                {
                    // ItemStack is a struct, so the list indexer returns a copy; the stack is
                    // rebuilt and written back to change the stored count.
                    ItemStack newStack;
                    newStack.item = inventory[i].item;
                    newStack.count = inventory[i].count + count;

                    inventory[i] = newStack;
                    return;
                }
            }

            // No entry holds this item yet, so a new stack is appended with the given count.
            ItemStack entry;
            entry.item = item;
            entry.count = count;

            inventory.Add(entry);
        }

        public void RemoveItem(Item item, int count)
        {
            // Removing an item that is not stored does nothing. Removing more than is held deletes
            // the entry instead of keeping a negative count; for example, 3 held minus 5 gives -2,
            // so the entry is removed.
            for(int i = 0; i < inventory.Count; i++)
            {
                if(inventory[i].item == item)
                {
                    ItemStack newStack;
                    newStack.item = inventory[i].item;
                    newStack.count = inventory[i].count - count;

                    inventory[i] = newStack;

                    if (inventory[i].count <= 0)
                    {
                        inventory.RemoveAt(i);
                    }

                    return;
                }
            }
        }
    }
}
