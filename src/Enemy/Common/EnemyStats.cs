/*
 * Holds an enemy's tunable stats and raises health and attack damage by five percent per wave.
 */
using UnityEngine;

namespace Enemy.Common
{
    public class EnemyStats : MonoBehaviour
    {
        public float health;
        public float attackSpeed;
        public float attackDmg;
        public float moveSpeed;
        public float range;

        public void IncreaseStats(int waveCount)
        {
            // Example: wave 4 gives 1.2, so 100 health becomes 120; calling this again compounds
            // the increase.
            float multiplier = 1 + waveCount * 0.05f;
            
            health *= multiplier;
            attackDmg *= multiplier;
        }
    }
}
