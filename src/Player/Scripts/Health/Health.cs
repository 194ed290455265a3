/*
 * Tracks the player's health from PlayerStats. Health starts full, regenerates each frame up to
 * the maximum until the player dies, and the first hit that brings it to zero or below asks
 * GameManager to end the game.
 */
using UnityEngine;

namespace Player.Scripts.Health
{
    [RequireComponent(typeof(PlayerStats))]
    public class Health : MonoBehaviour
    {
        [SerializeField] private PlayerStats _stats;

        private float _currentHealth;
        private bool _isDead;

        void Start()
        {
            _currentHealth = _stats.MaxHealth;
        }

        void Update()
        {
            if (_isDead) return;
            _currentHealth = Mathf.Min(_stats.MaxHealth, _currentHealth + _stats.HealthRegenRate * Time.deltaTime);
        }

        public void TakeDamage(float damage)
        {
            _currentHealth -= damage;

            // Only the first drop to zero ends the game.
            if (_currentHealth <= 0 && !_isDead)
            {
                _isDead = true;
                GameManager.Instance.TriggerGameOver();
            }
        }
    }
}
