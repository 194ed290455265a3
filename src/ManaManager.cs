/*
 * Holds the player's mana pool, refilling it each frame up to the maximum copied from PlayerStats.
 */
using UnityEngine;

[RequireComponent(typeof(PlayerStats))]

public class ManaManager : MonoBehaviour
{
    [SerializeField] private PlayerStats _stats;

    float maxMana;
    public float currentMana;
    float manaRegenRate;

    void Start()
    {
        maxMana = _stats.MaxMana;
        manaRegenRate = _stats.ManaRegenRate;
        currentMana = maxMana;
    }

    void Update()
    {
        currentMana = Mathf.Min(maxMana, currentMana + manaRegenRate * Time.deltaTime);
    }

    public bool TrySpendMana(float amount)
    {
        // Spending is all or nothing: an amount equal to the balance succeeds, anything larger
        // leaves mana untouched.
        if (currentMana >= amount)
        {
            currentMana -= amount;
            return true;
        }

        return false;
    }
}
