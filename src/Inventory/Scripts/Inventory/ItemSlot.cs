using Inventory.Scripts.ScriptableObjects;
using UnityEngine;
using UnityEngine.UI;

namespace Inventory.Scripts.Inventory
{
    public class ItemSlot : MonoBehaviour
    {
        [SerializeField] private Image icon;

        public Item Item { get; private set; }
        public int Quantity { get; private set; }

        public void Set(Item item, int quantity)
        {
            Item = item;
            Quantity = quantity;

            // An empty slot shows no sprite, so it cannot be dragged.
            icon.sprite = item ? item.icon : null;
        }
    }
}
