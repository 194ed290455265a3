/*
 * Per-frame distance check from the attack point to the player that drives two outputs. It sets
 * the animator's in-range flag inside the baton-raise range, and the agent's playerIsInRange
 * blackboard value inside the attack range.
 */
using Unity.Behavior;
using UnityEngine;
using UnityEngine.Serialization;

public class PlayerIsInMeleeRange : MonoBehaviour
{
    private float _attackTriggerDistance;
    private float _batonRaiseTriggerRange;

    private Transform playerPosition;
    public Transform attackPosition;

    [SerializeField] private BehaviorGraphAgent BehaviorAgent;

    [SerializeField] private EnemyAnimatorBehaviour _animationBehavior;
    
    
    void Start()
    {
        if (gameObject.GetComponent<Enemy.Common.EnemyStats>() is MeleeEnemyStats stats)
        {
            _batonRaiseTriggerRange = stats.batonRaiseTriggerRange;
            _attackTriggerDistance = stats.attackTriggerRange;
        }
        else
        {
            // Without melee stats the attack range defaults to 4 and the baton range stays 0, so
            // the animator flag is set only at a distance of 0.
            _attackTriggerDistance = 4;
        }
        
        playerPosition = GameObject.FindGameObjectWithTag("Player").transform;
    }

    void Update()
    {
        var distance = Vector3.Distance(attackPosition.transform.position, playerPosition.position);

        if (distance <= _batonRaiseTriggerRange)
        {
            _animationBehavior.IsInRange = true;
        }
        else
        {
            _animationBehavior.IsInRange = false;
        }
        
        // At exactly the attack distance the first branch runs, so the value is true.
        if(distance <= _attackTriggerDistance)
        {
            BehaviorAgent.SetVariableValue("playerIsInRange", true);
        }
        else if (distance >= _attackTriggerDistance)
        {
            BehaviorAgent.SetVariableValue("playerIsInRange", false);
        }
    }
}
