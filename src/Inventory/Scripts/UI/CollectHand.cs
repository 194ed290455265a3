/*
 * Shows an item's name in its text field when Populate is called.
 */
using TMPro;
using UnityEngine;

namespace Inventory.Scripts.UI
{
    public class CollectHand : MonoBehaviour
    {
        [SerializeField] private TextMeshProUGUI itemNameText;

        public void Populate(string itemName)
        {
            itemNameText.text = itemName;
        }
    }
}
