/*
 * Launches a projectile along its forward axis and, on its first contact, deals area damage to
 * every enemy-tagged collider within the blast radius, spawns an optional effect and destroys
 * itself; a fireball that hits nothing expires after one second.
 */
using UnityEngine;
using Enemy;

public class Fireball : MonoBehaviour
{
    public float speed = 15f;
    public float damage = 40f;
    public float explosionRadius = 5f;
    public GameObject explosionEffect;
    public Transform spawnPoint;

    private bool _hit;

[SerializeField] private Audio.ScriptableObjects.Sound _spellHitSound;

    void Start()
    {
        GetComponent<Rigidbody>().linearVelocity = transform.forward * speed;
        Destroy(gameObject, 1f); // fireball defaults to destroying itself after 1 second
    }

    void OnCollisionEnter(Collision collision)
    {
        HitObject(collision.collider);
    }

    void OnTriggerEnter(Collider other)
    {
        HitObject(other);
    }

    void HitObject(Collider col)
    {
        // Collision and trigger callbacks both route here, so the flag makes sure only the first
        // contact explodes.
        if(_hit) return;
        _hit = true;

        FMODUnity.RuntimeManager.PlayOneShot(_spellHitSound.fmodEvent, transform.position);

        Collider[] hits = Physics.OverlapSphere(transform.position, explosionRadius);
        foreach (Collider nearby in hits)
        {
            if (nearby.CompareTag("Enemy"))
            {
                // Searching parents finds the health component when the tagged collider sits on a
                // child object.
                EnemyHealth enemy = nearby.GetComponentInParent<EnemyHealth>();
                if (enemy != null)
                {
                    enemy.TakeDamage(damage); 
                }
            }
        }

        if (explosionEffect != null)
            Instantiate(explosionEffect, transform.position, Quaternion.identity);

        Destroy(gameObject);
    }
}
