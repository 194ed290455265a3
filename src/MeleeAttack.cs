/*
 * Melee hit check that other code calls. It looks for colliders on the player layers inside a
 * sphere around the attack point and damages each one found, playing the attack animation for each
 * hit. Range and damage are read once in Start from the stats components on the same object.
 */
using UnityEngine;

public class MeleeAttack : MonoBehaviour
{
    public Transform attackPos;
    public LayerMask playerMask;

    private float attackRange;
    private float _attackDmg;

    [SerializeField] private EnemyAnimatorBehaviour _animationBehavior;
    
    void Start()
    {
        attackRange = gameObject.GetComponent<MeleeEnemyStats>().attackTriggerRange;
        _attackDmg = gameObject.GetComponent<Enemy.Common.EnemyStats>().attackDmg;
    }

    public void AttackPlayer()
    {
        
        var distance = Vector3.Distance(attackPos.transform.position, GameObject.FindGameObjectWithTag("Player").transform.position);
        Debug.Log(string.Format("AttackPos distance: {0}, attackRange: {1}", distance, attackRange));
        
        // With a one-slot buffer at most one collider is returned, so one call deals damage at
        // most once.
        Collider[] hitPlayer = new Collider[1]; // Buffer for a single hit
        int hitCount = Physics.OverlapSphereNonAlloc(attackPos.position, attackRange, hitPlayer, playerMask);
        
        Debug.Log("Hits: " + hitCount);

        for (var i = 0; i < hitCount; i++)
        {
            _animationBehavior.Attack();
            hitPlayer[i].GetComponent<Player.Scripts.Health.Health>().TakeDamage(_attackDmg);
        }
    }

    private void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.red;
        Gizmos.DrawWireSphere(attackPos.position, attackRange);
    }
}
