/*
 * Behaviour-graph action that moves the enemy away from the player until a blackboard distance
 * reaches the enemy's attack range. OnStart caches the navigator, a retreat speed and the range.
 * Each OnUpdate faces the player and asks the navigator for a point two units farther away, so the
 * target keeps sliding back while the node runs.
 */
using System;
using System.Runtime.CompilerServices;
using Unity.Behavior;
using Action = Unity.Behavior.Action;
using Unity.Properties;
using UnityEngine;

[Serializable, GeneratePropertyBag]
[NodeDescription(name: "BackUp", 
    story: "[Self] backs off from player", 
    category: "Action", 
    id: "70f8c7f109d060b0043374c1844ec88f")]
public partial class BackUpAction : Action
{
    [SerializeReference] public BlackboardVariable<GameObject> Self;
    private GameObject _player;
    
    [SerializeReference] public BlackboardVariable<GameObject> bullet;

    [SerializeReference] public BlackboardVariable<float> distanceToPlayer;
    
    private float _maxDistanceToPlayer;
    
    private NavMeshNavigator _navigator;
    private float _backUpSpeed;
    
    protected override Status OnStart()
    {
        var enemyStats = Self.Value.GetComponent<Enemy.Common.EnemyStats>();
        
        // RangedEnemyStats supplies its own back-up speed; any other stats type falls back to its
        // normal move speed.
        if (enemyStats is RangedEnemyStats stats)
        {
            _backUpSpeed = stats.BackUpSpeed;
        }
        else
        {
            _backUpSpeed = enemyStats.moveSpeed;
        }
        
        _navigator = Self.Value.GetComponent<NavMeshNavigator>();
        _maxDistanceToPlayer = Self.Value.GetComponent<Enemy.Common.EnemyStats>().range;
        _player = GameObject.FindGameObjectWithTag("Player");
        return Status.Running;
    }

    protected override Status OnUpdate()
    {
        Self.Value.transform.LookAt(_player.transform.position);

        // This points from the player to the enemy; with the enemy at (0,0,5) and the player at
        // the origin it gives (0,0,1), so newPos is (0,0,7).
        var directionToPlayer = (Self.Value.transform.position - _player.transform.position).normalized;

        var newPos = Self.Value.transform.position + (directionToPlayer * 2);
        
        _navigator.MoveAgentToPos(newPos, _backUpSpeed);
        
        // Success depends on distanceToPlayer, which is read from the blackboard and not measured
        // here; with a range of 10, the node keeps running while that value is 9.5.
        if (distanceToPlayer.Value >= _maxDistanceToPlayer)
        {
            return Status.Success;
        }
        
        return Status.Running;
    }
}
