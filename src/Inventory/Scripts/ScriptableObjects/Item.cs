using UnityEngine;

namespace Inventory.Scripts.ScriptableObjects
{
    /// <summary>
    /// An item that can be collected; its name is the asset's name.
    /// </summary>
    [CreateAssetMenu(fileName = "Item", menuName = "Scriptable Objects/Item")]
    public class Item : ScriptableObject
    {
        public Sprite icon;
    }
}
