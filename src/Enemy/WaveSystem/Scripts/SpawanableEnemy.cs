/*
 * Serializable pairing of an enemy prefab with a cost, used in WaveSpawner's enemy lists.
 */
using System;
using UnityEngine;

namespace Enemy.WaveSystem.Scripts
{
    [Serializable]
    public class SpawanableEnemy
    {
        public GameObject prefab;
        public int      cost;
    }
}
