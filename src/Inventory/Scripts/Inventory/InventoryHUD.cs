using UnityEngine;

namespace Inventory.Scripts.Inventory
{
    /// <summary>
    /// Shows the inventory's stacks in its slots, in order; the slots past the last stack stay empty.
    /// </summary>
    public class InventoryHUD : MonoBehaviour
    {
        [SerializeField] private ItemSlot[] slots;

        private void OnEnable()
        {
            InventoryManager.Instance.OnInventoryChanged += Refresh;
            Refresh();
        }

        private void OnDisable()
        {
            InventoryManager.Instance.OnInventoryChanged -= Refresh;
        }

        private void Refresh()
        {
            var items = InventoryManager.Instance.Items;

            for (var i = 0; i < slots.Length; i++)
            {
                if (i < items.Count)
                {
                    slots[i].Set(items[i].item, items[i].amount);
                }
                else
                {
                    slots[i].Set(null, 0);
                }
            }
        }
    }
}
