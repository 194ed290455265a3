/*
 * Builds and spawns one wave at this spawner's position when WaveManager calls StartSpawning. It
 * picks one random easy enemy per point of its budget, registering each with WaveManager, until
 * the budget is spent or the manager's enemy cap is reached. It then scales the spawned enemies'
 * stats by wave number and raises the budget for the next wave.
 */
using System.Collections.Generic;
using UnityEngine;
using Enemy.Common;

namespace Enemy.WaveSystem.Scripts
{
    public class WaveSpawner : MonoBehaviour
    {
        public List<SpawanableEnemy> easyEnemies = new List<SpawanableEnemy>();
        public List<SpawanableEnemy> mediumEnemies = new List<SpawanableEnemy>();
        public List<SpawanableEnemy> hardEnemies = new List<SpawanableEnemy>();

        // this is per spawner not in general
        private readonly List<GameObject> enemiesToSpawn = new List<GameObject>();
        private int currentEnemyPoints;
        public int enemyPoints = 3;
        private int waveCount = 1;
        public int mediumEnemiesThreshold = 5;
        public int hardEnemiesThreshold = 10;
        [SerializeField] private WaveManager _waveManager;

        void Start()
        {
            currentEnemyPoints = enemyPoints;
        }

        public void StartSpawning()
        {
            // Order matters: enemies are counted during calculation, spawned with the current
            // waveCount, and only then is the wave advanced.
            CalculateEnemiesToSpawn();
            SpawnEnemies();
            UpdateWave();
        }

        private void SpawnEnemies()
        {
            for (int i = 0; i < enemiesToSpawn.Count; i++)
            {
                var go = Instantiate(enemiesToSpawn[i], this.transform.position, Quaternion.identity);
                var enemyStats = go.GetComponentsInChildren<EnemyStats>();

                foreach (var enemyStat in enemyStats)
                {
                    // The first wave uses waveCount 1, so stats are multiplied by 1.05, the second
                    // by 1.1.
                    enemyStat.IncreaseStats(waveCount);
                }
            }
        }

        private void CalculateEnemiesToSpawn()
        {
            enemiesToSpawn.Clear();

            // Each easy enemy costs one point here; the cost field is not read.
            while (currentEnemyPoints != 0 && _waveManager.MaxNumberOfEnemies > _waveManager.CurrentEnemyCount)
            {
                if (currentEnemyPoints >= 1)
                {
                    AddEnemiesToSpawn(easyEnemies);
                    _waveManager.RegisterEnemy();
                    currentEnemyPoints -= 1;
                }
            }
        }

        private void AddEnemiesToSpawn(List<SpawanableEnemy> enemies)
        {
            // The int overload of Random.Range excludes the upper bound, keeping the index inside
            // the list.
            int idxIntoList = Random.Range(0, enemies.Count);
            enemiesToSpawn.Add(enemies[idxIntoList].prefab);
        }

        private void UpdateWave()
        {
            waveCount++;
            // Example: the budget goes 3, 5, 7 across waves, and points left over when the cap
            // stopped a wave are discarded here.
            enemyPoints += 2;
            this.currentEnemyPoints = enemyPoints;
        }
    }

}
