/*
 * Action that makes the enemy face the player and sidestep along its own right axis at normal move
 * speed. The offset starts between -5 and 5 units and is re-rolled between -10 and 10 whenever the
 * timer is ready, with a new interval of three to five seconds. It succeeds and clears the path
 * when circling is requested, the blackboard distance is 8 or less, or the player is out of view.
 */
using System;
using Enemy.Common.Behavior;
using Unity.Behavior;
using Action = Unity.Behavior.Action;
using Unity.Properties;
using UnityEngine;
using UnityEngine.Serialization;

[Serializable, GeneratePropertyBag]
[NodeDescription(name: "Strafe", 
    story: "[Self] strafes around player", 
    category: "Action", 
    id: "44aba75011d0a1050a04d053480ae587")]
public partial class StrafeAction : Action
{
    [SerializeReference] public BlackboardVariable<GameObject> Self;
    private GameObject player;
    
    [SerializeReference] public BlackboardVariable<bool> ShouldCircleAroundPlayer; 
    [SerializeReference] public BlackboardVariable<bool> PlayerInView;
    [SerializeReference] public BlackboardVariable<float> DistanceToPlayer;

    private NavMeshNavigator _navigator;

    private float _strafeInterval = 3f;
    private float randomStrafeAmount;

    private CooldownTimer _strafeTimer;
    
    protected override Status OnStart()
    {
        _navigator = Self.Value.GetComponent<NavMeshNavigator>();
        player = GameObject.FindGameObjectWithTag("Player");
        
        randomStrafeAmount = UnityEngine.Random.Range(-5f, 5f);
        
        _strafeTimer = new CooldownTimer(_strafeInterval);

        return Status.Running;
    }

    protected override Status OnUpdate()
    {
        Self.Value.transform.LookAt(player.transform.position);
        
        if (_strafeTimer.Ready(Time.time))
        {
            _strafeTimer.SetLastTime(Time.time);
            
            randomStrafeAmount = UnityEngine.Random.Range(-10f, 10f);
            _strafeInterval = UnityEngine.Random.Range(3f, 5f);
            _strafeTimer.SetInterval(_strafeInterval);
        }

        // Movement is issued before the exit checks, so on the final frame a destination is set
        // and then cleared by ResetPath.
        Strafe();

        if (ShouldCircleAroundPlayer.Value || DistanceToPlayer.Value <= 8)
        {
            _navigator.ResetPath();
            return Status.Success;
        }
        
        if (PlayerInView.Value == false)
        {
            _navigator.ResetPath();
            return Status.Success;
        }
        
        return Status.Running;
    }
    
    private void Strafe()
    {
        // The offset is measured from the current position each frame, so the destination moves
        // along with the enemy; an offset of 6 keeps aiming 6 units to its right.
        var newPos = Self.Value.transform.position + Self.Value.transform.right * randomStrafeAmount;
        
        _navigator.MoveAgentToPos(newPos);
    }
}
