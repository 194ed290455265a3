/*
 * Enemy projectile that moves itself along its forward axis each frame. Before each move it
 * raycasts the distance it is about to travel, so a hit is found even when one step is longer than
 * the target is thick. Initialize copies damage and speed from ranged stats; until it runs, the
 * speed is zero and the bullet stays still. A coroutine removes the bullet after six seconds, and
 * physics collisions also damage any Health and remove it.
 */
using System;
using System.Collections;
using Player.Scripts.Health;
using UnityEngine;
using Random = UnityEngine.Random;

public class EnemyBullet : MonoBehaviour
{
    private float _damage;
    private float _bulletSpeed;

    private readonly float _timeoutDelay = 6.0f;
    
    
    private Collider _collider;
    
    [SerializeField] private LayerMask hitMask;
    
    void Awake()
    {
        _collider = GetComponentInChildren<Collider>();
    }
    
    public void Initialize(RangedEnemyStats stats)
    {
        _damage = stats.attackDmg;
        _bulletSpeed = stats.BulletSpeed;
    }

    void Start()
    {
        StartCoroutine(SelfDestruct(_timeoutDelay));
    }

    
    
    void Update()
    {
        // Step length is speed times frame time; at 40 units/s and 0.02 s that gives a 0.8-unit
        // ray.
        var movement = transform.forward * (_bulletSpeed * Time.deltaTime);
        
        if (Physics.Raycast(transform.position, transform.forward, out RaycastHit hit, movement.magnitude, hitMask))
        {

            // A hit on the bullet's own child collider is ignored, and the bullet does not move
            // this frame.
            if (hit.collider == _collider)
            {
                return;
            }
            
            Debug.Log("Hit: " + hit.collider.name);
            if (hit.transform.TryGetComponent(out Health player))
            {
                Debug.Log("Hit");
                player.TakeDamage(_damage);
            }
            else
            {
                Debug.Log("Didnt hit player");
                Destroy(gameObject);
            }
            
            Debug.DrawRay(transform.position,  movement.normalized * hit.distance, Color.green);
            // The bullet is moved only up to the hit point before it is removed.
            transform.position += movement.normalized * hit.distance;
            Destroy(gameObject);
            return;
        }
        
        Debug.DrawRay(transform.position,  movement, Color.red);
        transform.position +=  movement;
    }

    IEnumerator SelfDestruct(float delay)
    {
        yield return new UnityEngine.WaitForSeconds(delay);
        Destroy(gameObject);
    }
    
    void OnCollisionEnter(Collision collision)
    {
        if (collision.transform.TryGetComponent(out Health player))
        {
            player.TakeDamage(_damage);
        }
        
        Destroy(gameObject);
    }
}
