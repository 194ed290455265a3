/*
 * Behavior-graph action that, while playerIsInRange is false, keeps sending the enemy toward a
 * point attackTriggerRange short of the player. Once the player is in range, it clears the
 * navigator's path and returns Failure. OnStart overwrites the player variable with the object
 * tagged Player.
 */
using System;
using Unity.Behavior;
using UnityEngine;
using Action = Unity.Behavior.Action;
using Unity.Properties;

namespace Enemy.MeleePoliceOfficer.Scripts
{
    [Serializable, GeneratePropertyBag]
    [NodeDescription(name: "MeleeSearch",
        description: "",
        story: "[Self] search [Player]",
        category: "Action", 
        id: "9de62a6f4787585bfa50c0a1b56d0505")]
    public class MeleeSearchAction : Action
    {
        [SerializeReference] public BlackboardVariable<GameObject> self;
        [SerializeReference] public BlackboardVariable<GameObject> player;
        
        [SerializeReference] public BlackboardVariable<bool> playerIsInRange;
        
        NavMeshNavigator _navigator;
        
        private float _stopDistance;
        
        protected override Status OnStart()
        {
            _navigator = self.Value.GetComponent<NavMeshNavigator>();

            _stopDistance = self.Value.GetComponent<MeleeEnemyStats>().attackTriggerRange;

            player!.Value = GameObject.FindGameObjectWithTag("Player");
            
            return Status.Running;
        }

        protected override Status OnUpdate()
        {
            self.Value.transform.LookAt(player.Value.transform);
            
            if (!playerIsInRange.Value)
            {
                // This vector points from the player toward this enemy, so the target point stays
                // on the enemy's side of the player.
                Vector3 dirToPlayer = (self.Value.transform.position - player.Value.transform.position).normalized;
                
                // Example: player at the origin, enemy at (10, 0, 0) and stop distance 2 give
                // attackPos (2, 0, 0).
                Vector3 attackPos = player.Value.transform.position + dirToPlayer * _stopDistance;
                
                _navigator.MoveAgentToPos(attackPos);
                
                return Status.Running;

            }
            
            
            _navigator.ResetPath();
            
            return Status.Failure;
        }

        protected override void OnEnd()
        {
            
        }
    }
}
