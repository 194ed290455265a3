/*
 * Stats for ranged enemies, adding bullet speed and retreat speed.
 */
using Enemy.Common;
using UnityEngine;

public class RangedEnemyStats : EnemyStats
{
    public float BulletSpeed;
    public float BackUpSpeed;
}
