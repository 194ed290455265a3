/*
 * Timed grenade that counts its delay down each frame and then explodes once. It plays a sound at
 * its position, spawns an effect, pushes each rigidbody and damages each Health on colliders
 * within the blast radius, then destroys itself. The countdown uses the serialized delay field
 * itself, so the inspector value is used up at runtime.
 */
using Enemy.Common.Behavior;
using FMODUnity;
using Player.Scripts.Health;
using UnityEngine;

public class Grenade : MonoBehaviour
{
    [SerializeField] private float _explosionDelay = 3;
    private CooldownTimer _grenadeExplosionTimer;
    private bool _hasExploded;
    [SerializeField] private float _blastRadius;
    [SerializeField] private float _explosionForce;
    
    [SerializeField] private GameObject _explosionEffect;

    [SerializeField] private float _dmg;

    [SerializeField] private Audio.ScriptableObjects.Sound explosionSound;
    
    // Start is called once before the first execution of Update after the MonoBehaviour is created
    void Start()
    {
        _grenadeExplosionTimer = new CooldownTimer(_explosionDelay);
    }

    // Update is called once per frame
    void Update()
    {
        // This countdown does not depend on frame rate; a delay of 3 at 60 fps reaches zero after
        // about 180 frames.
        _explosionDelay -= Time.deltaTime;

        if (_explosionDelay <= 0)
        {
            RuntimeManager.PlayOneShot(explosionSound.fmodEvent, transform.position);
            _hasExploded = true;
            Instantiate(_explosionEffect, transform.position, transform.rotation);

            // Each collider in range is handled separately, and one with neither a Rigidbody nor
            // Health on its own object is ignored.
            Collider[] colliders = Physics.OverlapSphere(transform.position, _blastRadius);
        
            foreach (var nearbyObject in colliders)
            {
                Rigidbody rb = nearbyObject.GetComponent<Rigidbody>();
                if (rb != null)
                {
                    // Unity's explosion force weakens with distance from the grenade inside the
                    // radius.
                    rb.AddExplosionForce(_explosionForce, transform.position, _blastRadius);
                }
                
                Player.Scripts.Health.Health health = nearbyObject.GetComponent<Health>();
                if (health != null)
                {
                    Debug.Log("Grenade hit player!");
                    health.TakeDamage(_dmg);
                }
            }

            // Destroying the grenade in the same frame as the blast keeps the explosion from
            // repeating.
            Destroy(gameObject);
        }
    }

    void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.red;
        Gizmos.DrawWireSphere(transform.position, _blastRadius); // Draws explosion range in Scene view
    }
}
