/*
 * Behavior-graph action that keeps the enemy facing the player and calls MeleeAttack.AttackPlayer
 * once every attackSpeed seconds. It returns Failure, ending the node, after an attack made while
 * playerIsInRange is false.
 */
using System;
using Unity.Behavior;
using UnityEngine;
using Action = Unity.Behavior.Action;
using Unity.Properties;
using Enemy.Common;
using Enemy.Common.Behavior;

namespace Enemy.MeleePoliceOfficer.Scripts
{
    [Serializable, GeneratePropertyBag]
    [NodeDescription(name: "AttackPlayer", 
        description: "", 
        story: "[Self] attacks [Player]",
        category: "Action",
        id: "701582beb42e2ab298a6ebf61061ffdc")]
    public class AttackPlayerAction : Action
    {
        [SerializeReference] public BlackboardVariable<GameObject> self;
        [SerializeReference] public BlackboardVariable<GameObject> player;
        [SerializeReference] public BlackboardVariable<bool> playerIsInRange;
        
        private float _interval;
        private float _lastAttackTime;
        private MeleeAttack _attack;

        private CooldownTimer _attackTimer;

        protected override Status OnStart()
        {
            _attack = self.Value.GetComponent<MeleeAttack>();
            _interval = self.Value.GetComponent<EnemyStats>().attackSpeed;
            _attackTimer = new CooldownTimer(_interval);
            return Status.Running;
        }

        protected override Status OnUpdate()
        {
            self.Value.transform.LookAt(player.Value.transform);
            
            // The cooldown lives in _lastAttackTime, which OnStart leaves unchanged, so it carries
            // across restarts of the node. Example: with interval 1.5 and the last attack at 10.0,
            // the node returns Running until 11.5.
            if (Time.time - _lastAttackTime < _interval)
            {
                return Status.Running;
            }
            
            _lastAttackTime = Time.time;
            
            _attack.AttackPlayer();
            
            // The range check comes after the attack, so a due attack still fires on the update
            // when the player has left range.
            if (!playerIsInRange.Value)
            {
                return Status.Failure;
            }
            
            return Status.Running;
        }

        protected override void OnEnd()
        {
        }
    }
}
