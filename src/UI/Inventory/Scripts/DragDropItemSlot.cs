/*
 * Lets the player drag an inventory slot's icon and removes the slot's item from the inventory
 * when it is dropped outside the inventory HUD. OnBeginDrag builds a ghost image on the canvas and
 * hides the real icon. OnDrag moves the ghost under the pointer. OnEndDrag or OnDisable destroys
 * the ghost and shows the icon again.
 */
using Inventory.Scripts.Inventory;
using Inventory.Scripts.ScriptableObjects;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UI.Inventory.Scripts
{
    [RequireComponent(typeof(ItemSlot))]
    public class DragDropItemSlot : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        [SerializeField] private Image icon;
        private GameObject dragGhost;
        private CanvasGroup ghostCanvasGroup;
        /// <summary>
        /// Set only when a drag really starts, so OnDrag and OnEndDrag ignore drags begun on a slot
        /// whose icon has no sprite.
        /// </summary>
        private bool isDragging;
        private ItemSlot itemSlot;
        private Canvas rootCanvas;

        private void Awake()
        {
            rootCanvas = GetComponentInParent<Canvas>();
            itemSlot = GetComponent<ItemSlot>();
        }

        private void OnDisable()
        {
            if (dragGhost != null)
            {
                Destroy(dragGhost);
            }

            isDragging = false;
            icon.enabled = true;
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            if (icon.sprite == null)
            {
                return;
            }

            isDragging = true;

            dragGhost = new GameObject("DragGhost");
            dragGhost.transform.SetParent(rootCanvas.transform, false);
            // As last sibling, the ghost draws above the canvas's other children.
            dragGhost.transform.SetAsLastSibling();

            var ghostRT = dragGhost.AddComponent<RectTransform>();
            ghostRT.sizeDelta = icon.rectTransform.rect.size;

            var ghostImage = dragGhost.AddComponent<Image>();
            ghostImage.sprite = icon.sprite;
            // The ghost must not catch raycasts, or pointerEnter at drop time would report the
            // ghost instead of what lies under it.
            ghostImage.raycastTarget = false;

            ghostCanvasGroup = dragGhost.AddComponent<CanvasGroup>();
            ghostCanvasGroup.blocksRaycasts = false;

            icon.enabled = false;
        }

        public void OnDrag(PointerEventData eventData)
        {
            if (!isDragging)
            {
                return;
            }

            RectTransformUtility.ScreenPointToLocalPointInRectangle(
                rootCanvas.transform as RectTransform,
                eventData.position,
                rootCanvas.renderMode == RenderMode.ScreenSpaceOverlay ? null : rootCanvas.worldCamera,
                out var localPoint);
            dragGhost.GetComponent<RectTransform>().localPosition = localPoint;
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            if (!isDragging)
            {
                return;
            }

            isDragging = false;
            Destroy(dragGhost);
            icon.enabled = true;

            var dropTarget = eventData.pointerEnter;
            // A drop over nothing, or over an object with no InventoryHUD among its parents,
            // counts as outside and discards the slot's whole quantity.
            if (dropTarget == null || dropTarget.GetComponentInParent<InventoryHUD>() == null)
            {
                OnItemDroppedOutside();
            }
        }

        private void OnItemDroppedOutside()
        {
            InventoryManager.Instance.RemoveItem(itemSlot.Item, itemSlot.Quantity);
        }
    }
}
