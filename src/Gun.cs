/*
 * Fires one enemy bullet at a given transform. It plays a shot sound, triggers the attack
 * animation and turns the gun and shooting point toward the target. It then spawns the bullet
 * there, passes it the ranged stats and pushes it with an impulse.
 */
using FMODUnity;
using UnityEngine;

public class Gun : MonoBehaviour
{
    public EnemyBullet bullet;
    public Transform shootingPoint;

    [SerializeField] private RangedEnemyStats _stats;

    [SerializeField] private EnemyAnimatorBehaviour _animattionBehavior;

    [SerializeField] private Audio.ScriptableObjects.Sound gunShotSound;
    
    public void Shoot(Transform playerTransform, float shootForce)
    {
        RuntimeManager.PlayOneShot(gunShotSound.fmodEvent, transform.position);
        _animattionBehavior.Attack();
        
        transform.LookAt(playerTransform);
        
        // Aiming from the shooting point rather than the gun pivot sends the bullet along the line
        // to the target's origin.
        var direction = (playerTransform.position - shootingPoint.position).normalized;
        
        shootingPoint.rotation = Quaternion.LookRotation(direction);
        
        var bulletInstance = Instantiate(bullet.gameObject, shootingPoint.position, shootingPoint.rotation);
        
        bulletInstance.GetComponent<EnemyBullet>().Initialize(_stats);
        
        var rigidbody = bulletInstance.GetComponent<Rigidbody>();
             
        rigidbody.AddForce(direction * shootForce, ForceMode.Impulse);
    }
}
