/*
 * Stats for melee enemies, adding baton-raise and attack trigger distances.
 */
using Enemy.Common;
using UnityEngine;

public class MeleeEnemyStats : EnemyStats
{
    public float batonRaiseTriggerRange;
    public float attackTriggerRange;
}
