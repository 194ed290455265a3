/*
 * Serializable pairing of an Item with an integer count, which nothing here bounds.
 */
using Inventory.Scripts.ScriptableObjects;

namespace Inventory.Scripts.Data
{
    [System.Serializable]
    public struct ItemAmount
    {
        public Item item;
        public int amount;
    }
}
