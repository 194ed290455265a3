/*
 * Keeps the inventory as an ordered list of stacks, at most one per item, matched by item
 * reference. AddItem grows an existing stack or appends a new one at the end. RemoveItem shrinks a
 * stack, drops it at zero or below, and ignores items it does not hold. Both raise
 * OnInventoryChanged afterwards, so listeners can redraw from Items.
 */
using System;
using System.Collections.Generic;
using Inventory.Scripts.Data;
using Inventory.Scripts.ScriptableObjects;
using UnityEngine;

namespace Inventory.Scripts.Inventory
{
    /// <summary>
    /// Holds one stack per item and tells listeners whenever the stacks change.
    /// </summary>
    public class InventoryManager : MonoBehaviour
    {
        public static InventoryManager Instance { get; private set; }

        [SerializeField] private List<ItemAmount> _items = new List<ItemAmount>();

        public IReadOnlyList<ItemAmount> Items => _items;

        public event Action OnInventoryChanged;

        public void Awake()
        {
            // Later copies destroy themselves, so Instance stays the first one.
            if (Instance) { Destroy(gameObject); return; }
            Instance = this;
        }

        public void AddItem(Item item, int quantity)
        {
            var index = _items.FindIndex(stack => stack.item == item);

            if (index < 0)
            {
                _items.Add(new ItemAmount { item = item, amount = quantity });
            }
            else
            {
                _items[index] = new ItemAmount { item = item, amount = _items[index].amount + quantity };
            }

            OnInventoryChanged?.Invoke();
        }

        public void RemoveItem(Item item, int quantity)
        {
            var index = _items.FindIndex(stack => stack.item == item);
            if (index < 0) return;

            // Removing 5 from a stack of 3 gives -2, so the stack is dropped rather than kept
            // below zero.
            var amount = _items[index].amount - quantity;

            if (amount > 0)
            {
                _items[index] = new ItemAmount { item = item, amount = amount };
            }
            else
            {
                _items.RemoveAt(index);
            }

            OnInventoryChanged?.Invoke();
        }
    }
}
