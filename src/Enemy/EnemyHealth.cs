/*
 * Tracks an enemy's health and plays throttled hit feedback on damage. On the first lethal hit it
 * runs a one-time death sequence: death sound and animation, disabling the listed scripts and the
 * parent BehaviorGraphAgent, notifying death listeners such as WaveManager.DeregisterEnemy, and
 * destroying its GameObject three seconds later. Awake creates the event, so it must run before
 * SubscribeToDeath or Start add listeners.
 */
using Enemy.Common;
using System.Collections;
using Unity.Behavior;
using UnityEngine;
using UnityEngine.Events;
using FMODUnity;
using Audio.ScriptableObjects;
using Enemy.WaveSystem.Scripts;

namespace Enemy
{
    public class EnemyHealth : MonoBehaviour
    {
        [SerializeField] private MonoBehaviour[] scriptsToDisable;

    private float _maxHealth;
    private float _currentHealth;
    private UnityEvent enemyDeath;

    [SerializeField] Sound enemyDeathSound;
    [SerializeField] Sound enemyHitSound;

    float hitSoundCooldown = 0.3f;
    float _lastHitSoundTime;

    private bool SoundAlreadyPlayed;
    private bool _isDead;

    [SerializeField] private IEnemyAnimation _animation;
    
    private void Awake()
    {
        _animation = GetComponentInChildren<IEnemyAnimation>();
        
        enemyDeath = new UnityEvent();
    }

    void Start()
    {
        // Reading health in Start rather than Awake means the wave scaling that WaveSpawner
        // applies right after Instantiate is already included.
        _maxHealth = GetComponentInParent<EnemyStats>().health;
        _currentHealth = _maxHealth;
        
        
        var waveManager = FindAnyObjectByType<WaveManager>();
        
        if (waveManager!= null)
        {
            enemyDeath.AddListener(waveManager.DeregisterEnemy);
        }
    }

    public void SubscribeToDeath(UnityAction callback)
    {
        enemyDeath.AddListener(callback);
    }

    public void TakeDamage(float damage)
    {
        
        Debug.Log("Takes damage");
        
        // Hit animation and sound are throttled to once per 0.3 seconds and skipped when no hit
        // sound is set, while damage is always applied. Example: hits at 1.0, 1.1 and 1.35 give
        // feedback at 1.0 and 1.35.
        if (enemyHitSound != null && Time.time >= _lastHitSoundTime + hitSoundCooldown)
        {
            _animation.Hit();
            RuntimeManager.PlayOneShot(enemyHitSound.fmodEvent, transform.position);
            _lastHitSoundTime = Time.time;
        }

        _currentHealth -= damage;

        if (_currentHealth <= 0)
        {
            OnDeath();
        }
    }

    void OnDeath()
    {
        // Hits after death still reach OnDeath, so this guard keeps the sequence and the listener
        // call to a single run.
        if (_isDead) return;
        _isDead = true;

        if (enemyDeathSound != null && !SoundAlreadyPlayed)
        {
            Debug.Log("Died should play sound");
            SoundAlreadyPlayed = true;
            RuntimeManager.PlayOneShot(enemyDeathSound.fmodEvent, transform.position);
        }
        
        
        this._animation.Die();
        
        foreach (MonoBehaviour script in scriptsToDisable)
        {
            if (script != null)
            {
                script.enabled = false;
            }
        }
        
        var behavior = GetComponentInParent<BehaviorGraphAgent>();

        if (behavior != null)
        {
            behavior.enabled = false;
        }
        // invoke listeners
        enemyDeath.Invoke();

        StartCoroutine(DestroyAfterDelay());
    }

    IEnumerator DestroyAfterDelay()
    {
        yield return new WaitForSeconds(3f);
        Destroy(gameObject);
    }
    }
}
