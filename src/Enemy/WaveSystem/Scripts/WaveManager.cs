/*
 * Single-instance manager that starts waves once ItemCollector reports the first item pickup. Each
 * wave plays a start sound and tells every listed WaveSpawner to spawn, repeating every
 * _waveInterval seconds. It also keeps the live enemy count, which spawners check against
 * MaxNumberOfEnemies and enemy deaths lower.
 */
using System.Collections.Generic;
using UnityEngine;
using Inventory.Scripts.Collect;
using Audio.ScriptableObjects;
using FMODUnity;

namespace Enemy.WaveSystem.Scripts
{
    public class WaveManager : MonoBehaviour
    {
        public static WaveManager Instance { get; private set; }
        
        public int MaxNumberOfEnemies { get; private set; } = 30;
        public int CurrentEnemyCount { get; private set; }
        public float _waveInterval = 30.0f;
        private float _lastWave;
        private bool _itemCollected;

        [SerializeField] private List<WaveSpawner> _spawner;

        [SerializeField] private Sound _waveStartSound;

        public void Awake()
        {
            // A second instance destroys itself, leaving the first one as Instance.
            if (Instance) { Destroy(gameObject); return; }
            Instance = this;
        }

        void OnEnable()
        {
            ItemCollector.OnFirstItemPickup += SetItemCollected;
        }

        void OnDisable()
        {
            ItemCollector.OnFirstItemPickup -= SetItemCollected;
        }
        
        private void Start()
        {
            // Backdating the last wave by one interval makes the first wave start on the first
            // frame after the item is collected.
            _lastWave = Time.time - _waveInterval;
        }

        private void Update()
        {
            if (_itemCollected)
            {
                if (Time.time - _lastWave < _waveInterval) return;
                _lastWave = Time.time;
                
                RuntimeManager.PlayOneShot(_waveStartSound.fmodEvent, transform.position);
                
                foreach (var spawner in _spawner)
                {
                    spawner.StartSpawning();
                }

            }
        }

        public void SetItemCollected()
        {
            _itemCollected = true;
        }

        public void RegisterEnemy()
        {
            // The count stops at the maximum, and WaveSpawner checks the same limit before calling
            // this.
            if (CurrentEnemyCount < MaxNumberOfEnemies)
            {
                CurrentEnemyCount++;
            }
        }

        public void DeregisterEnemy()
        {
            CurrentEnemyCount--;
        }
    }
}
