/*
 * Physics-driven bullet. Initialize copies damage from stats, and any collision damages a Health
 * found on the hit collider or its parents. The bullet is removed on that collision or after six
 * seconds.
 */
using System.Collections;
using Enemy.Common;
using Player.Scripts.Health;
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
public class RangedPoliceOfficerBullet : MonoBehaviour
{
    private float _damage;

    private readonly float _timeoutDelay = 6.0f;
    
    public void Initialize(EnemyStats stats)
    {
        _damage = stats.attackDmg;
    }

    void Start()
    {
        StartCoroutine(SelfDestruct(_timeoutDelay));
    }

    void OnCollisionEnter(Collision collision)
    {
        var health = collision.collider.GetComponentInParent<Health>();
        if (health != null)
        {
            health.TakeDamage(_damage);
        }
        
        Destroy(gameObject);
    }

    IEnumerator SelfDestruct(float delay)
    {
        yield return new WaitForSeconds(delay);
        Destroy(gameObject);
    }
}
