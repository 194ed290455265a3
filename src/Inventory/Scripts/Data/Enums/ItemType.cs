/*
 * Enumerates four item categories within the inventory data namespace.
 */
namespace Inventory.Scripts.Data.Enums
{
    public enum ItemType
    {
        Loot,
        Enchantment,
        Blueprint,
        RealityFragment
    }
}
