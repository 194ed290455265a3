using System;
using Inventory.Scripts.Data;
using Inventory.Scripts.Inventory;
using UnityEngine;

namespace Inventory.Scripts.Collect
{
    /// <summary>
    /// A collectable in the world: the player walking into it takes its stack into the inventory.
    /// </summary>
    public class ItemCollector : MonoBehaviour
    {
        public static event Action OnFirstItemPickup;

        [SerializeField] private ItemAmount itemAmount;

        private void OnTriggerEnter(Collider other)
        {
            if (!other.CompareTag("Player")) return;

            var firstPickup = InventoryManager.Instance.Items.Count == 0;

            InventoryManager.Instance.AddItem(itemAmount.item, itemAmount.amount);
            Destroy(gameObject);

            if (firstPickup)
            {
                OnFirstItemPickup?.Invoke();
            }
        }
    }
}
