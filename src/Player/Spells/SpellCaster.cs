/*
 * Casts a fireball on each left-click that mana pays for, copying the prefab at the spawn point's
 * position and rotation; a click without enough mana does nothing.
 */
using UnityEngine;
using UnityEngine.InputSystem;

namespace Player.Spells
{
    public class SpellCaster : MonoBehaviour
    {
        public ManaManager mana;
        public Transform spawnPoint;
        public GameObject fireballPrefab;

        public float fireballCost;

        void Update()
        {
            if (Mouse.current.leftButton.wasPressedThisFrame && mana.TrySpendMana(fireballCost))
            {
                Instantiate(fireballPrefab, spawnPoint.position, spawnPoint.rotation);
            }
        }
    }
}
