/*
 * Action that makes the officer face the player and sidestep along its own right axis at a quarter
 * of its move speed. The sideways offset is re-rolled between -10 and 10 units whenever the timer
 * is ready, with a new interval of three to five seconds. OnStart writes the found player object
 * into the player blackboard variable. The node succeeds and clears the path once the blackboard
 * distance drops below 8 or the player leaves view.
 */
using System;
using Enemy.Common.Behavior;
using Unity.Behavior;
using Action = Unity.Behavior.Action;
using Unity.Properties;
using UnityEngine;

[Serializable, GeneratePropertyBag]
[NodeDescription(name: "PoliceOfficerStrafe", 
    story: "[self] strafes around [player]", 
    category: "Action", 
    id: "b59d107e415b09f9f7e9bbda59930abf")]
public partial class PoliceOfficerStrafeAction : Action
{
    [SerializeReference] public BlackboardVariable<GameObject> Self;
    [SerializeReference] public BlackboardVariable<GameObject> player;
    [SerializeReference] public BlackboardVariable<float> distanceToPlayer;
    [SerializeReference] public BlackboardVariable<bool> playerInView;
    

    private NavMeshNavigator _navigator;
    
    private float randomStrafeAmount;

    private float _walkSpeed;

    private CooldownTimer _strafeTimer;

    protected override Status OnStart()
    {
        _navigator = Self.Value.GetComponent<NavMeshNavigator>();
        _walkSpeed = Self.Value.GetComponent<Enemy.Common.EnemyStats>().moveSpeed;
        
        player.Value = GameObject.FindGameObjectWithTag("Player");
        
        // The first offset comes from a narrower range, -5 to 5, than later re-rolls.
        randomStrafeAmount = UnityEngine.Random.Range(-5f, 5f);
        
        return Status.Running;
    }

    protected override Status OnUpdate()
    {
        Self.Value.transform.LookAt(player.Value.transform.position);

        if (_strafeTimer.Ready(Time.time))
        {
            _strafeTimer.SetLastTime(Time.time);
            randomStrafeAmount = UnityEngine.Random.Range(-10f, 10f);
            _strafeTimer.SetInterval(UnityEngine.Random.Range(3f, 5f));
        }
        
        
        Strafe();

        if (distanceToPlayer.Value < 8 || playerInView.Value == false)
        {
            _navigator.ResetPath();
            return Status.Success;
        }
        
        return Status.Running;
    }

    private void Strafe()
    {
        // The target is recomputed from the current position every frame, so it moves along with
        // the officer; an offset of -4 keeps aiming 4 units to its left.
        var newPos = Self.Value.transform.position + Self.Value.transform.right * randomStrafeAmount;
        
        _navigator.MoveAgentToPos(newPos, _walkSpeed * 0.25f);
    }
}
