/*
 * Controls the in-game HUD: the inventory panel, an item pickup prompt, a crafting text shown near
 * the table, and the health bar. Awake sets their starting visibility. OnEnable hooks the
 * table-proximity event and the inventory toggle key. UIManager calls ShowCollectHand to show the
 * pickup prompt.
 */
using System;
using _Core.Scripts;
using Inventory.Scripts.ScriptableObjects;
using Inventory.Scripts.UI;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.Serialization;

namespace _Core.UI.Scripts
{
    public class HudPanel : MonoBehaviour
    {
        [SerializeField] private GameObject inventory;
        [SerializeField] private CollectHand collectHand;
        [FormerlySerializedAs("openBookText")]
        [SerializeField] private GameObject craftingSpellsText;
        [SerializeField] private GameObject healthbar;
        InputAction toggleInventoryAction;
        public bool InventoryOpen { get; private set; }

        private void Awake()
        {
            // The action is looked up by its map/action path; OnEnable and OnDisable check it for
            // null.
            toggleInventoryAction = InputSystem.actions["Game/ToggleInventory"];
            inventory?.SetActive(false);
            collectHand?.gameObject.SetActive(false);
            craftingSpellsText?.SetActive(false);
            healthbar?.SetActive(true);
        }

        private void OnEnable()
        {
            GameEvents.OnPlayerNearTable += ShowOpenBookText;
            // Syncs right away from the stored state, since the proximity event may have fired
            // while this panel was disabled.
            ShowOpenBookText(GameEvents.IsPlayerNearTable);
            if (toggleInventoryAction != null)
            {
                toggleInventoryAction.Enable();
                toggleInventoryAction.performed += HandleInventoryToggled;
            }
        }

        private void OnDisable()
        {
            GameEvents.OnPlayerNearTable -= ShowOpenBookText;
            if (toggleInventoryAction != null)
            {
                toggleInventoryAction.performed -= HandleInventoryToggled;
            }
        }

        public event Action<bool> OnOpenBookTextChanged;

        public void OpenInventory()
        {
            // Opening is only allowed while the game state is Playing; closing has no such check.
            if (GameManager.Instance.CurrentState != GameState.Playing)
                return;

            InventoryOpen = true;
            inventory?.SetActive(true);
        }

        public void CloseInventory()
        {
            InventoryOpen = false;
            inventory?.SetActive(false);
        }

        internal void HandleInventoryToggled(InputAction.CallbackContext ctx)
        {
            if (InventoryOpen)
            {
                // The input mode is switched before the panel changes: false gives control back to
                // the player, true gives it to the UI.
                UIManager.Instance.SwitchInputMode(false);
                CloseInventory();
            }
            else
            {
                UIManager.Instance.SwitchInputMode(true);
                OpenInventory();
            }
        }

        internal void ShowOpenBookText(bool show)
        {
            craftingSpellsText?.SetActive(show);
        }

        internal void ShowCollectHand(bool show, string itemName = "Item")
        {
            collectHand?.gameObject.SetActive(show);
            // Only a shown prompt gets the item name; hiding it leaves its text as it was.
            if (show)
            {
                collectHand?.Populate(itemName);
            }
        }
    }
}
