/*
 * Action that keeps a swarm member walking toward its leader while the player is out of view. It
 * finishes as soon as circling is requested, the player is within 9 units, or the player comes
 * into view. Only in that last case does it clear the current path.
 */
using System;
using Unity.Behavior;
using Action = Unity.Behavior.Action;
using Unity.Properties;
using UnityEngine;
using Random = UnityEngine.Random;

[Serializable, GeneratePropertyBag]
[NodeDescription(name: "FollowSwarmLeader", 
    story: "[Self] follows [SwarmLeader]", 
    category: "Action", 
    id: "afa37196128a60cb3bab6c4d2fa96cdb")]
public partial class FollowSwarmLeaderAction : Action
{
    [SerializeReference] public BlackboardVariable<GameObject> Self;
    [SerializeReference] public BlackboardVariable<GameObject> SwarmLeader;
    [SerializeReference] public BlackboardVariable<bool> playerInView;
    [SerializeReference] public BlackboardVariable<bool> ShouldCircleAroundPlayer;
    
    private NavMeshNavigator _walk;
    private GameObject _player;

    protected override Status OnStart()
    {
        _walk = Self.Value.GetComponent<NavMeshNavigator>();
        _player = GameObject.FindGameObjectWithTag("Player");
        
        return Status.Running;
    }

    protected override Status OnUpdate()
    {
        var distance = Vector3.Distance(Self.Value.transform.position, _player.transform.position);
        
        // This distance is measured here rather than read from the blackboard; 8.5 units ends the
        // node even while the player is hidden.
        if (ShouldCircleAroundPlayer.Value || distance <= 9)
        {
            return Status.Success;
        }
            
        if (playerInView.Value == false)
        {
            // The destination is refreshed every frame so the member keeps up with a moving leader
            // while still facing the player.
            _walk.MoveAgentToPos(SwarmLeader.Value.transform.position);
            Self.Value.transform.LookAt(_player.transform);
            return Status.Running;
        }
        
        _walk.ResetPath();
        return Status.Success;
    }
    
    protected override void OnEnd()
    {
    }
}
