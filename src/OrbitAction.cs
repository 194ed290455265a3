/*
 * Action that circles the enemy around the player at a fixed radius while circling is requested.
 * Each frame it faces the player and moves the agent toward a point on the circle set by an angle
 * that grows at orbitSpeed radians per second. The direction is re-rolled at random every one to
 * three seconds. It succeeds and clears the path once circling is switched off or the player is
 * within 8 units.
 */
using System;
using Enemy.Common.Behavior;
using Unity.Behavior;
using Action = Unity.Behavior.Action;
using Unity.Properties;
using UnityEngine;
using Random = UnityEngine.Random;

[Serializable, GeneratePropertyBag]
[NodeDescription(name: "Orbit", 
    story: "[Self] orbits around player", 
    category: "Action", 
    id: "e51d958f670d0a29ebd83c24aeb426f5")]
public partial class OrbitAction : Action
{
    [SerializeReference] public BlackboardVariable<GameObject> Self;
    [SerializeReference] public BlackboardVariable<bool> ShouldCircleAroundPlayer;
    [SerializeReference] public BlackboardVariable<bool> PlayerInView;
    
    private float _lastDirectionChange;

    [SerializeField] private float orbitRadius = 10f;
    [SerializeField] private float orbitSpeed = 1f;
    private float _changeDirectionInterval = 3f; 
    
    private NavMeshNavigator _walk;
    private GameObject _player;
    private bool circleRight;

    /// <summary>
    /// The angle keeps its value between frames and OnStart does not reset it, so a restarted orbit
    /// continues from where it stopped.
    /// </summary>
    private float _angle;
    
    private CooldownTimer _orbitTimer;
    protected override Status OnStart()
    {
        _walk = Self.Value.GetComponent<NavMeshNavigator>();
        _player = GameObject.FindGameObjectWithTag("Player");

        _orbitTimer = new CooldownTimer(_changeDirectionInterval);
        
        return Status.Running;
    }

    protected override Status OnUpdate()
    {
        var distance = Vector3.Distance(Self.Value.transform.position, _player.transform.position);
        
        Self.Value.transform.LookAt(_player.transform.position);
        
        if(!ShouldCircleAroundPlayer.Value || distance <= 8)
        {
            _walk.ResetPath();
            return Status.Success;
        }

        if (_orbitTimer.Ready(Time.time))
        {
            _orbitTimer.SetLastTime(Time.time);
            // The odds are even either way, so a re-roll may keep the current direction.
            circleRight = Random.value < 0.5f;
            _changeDirectionInterval = Random.Range(1f, 3f);
            _orbitTimer.SetInterval(_changeDirectionInterval);
        }
        
        Orbit(circleRight);

        return Status.Running;
    }

    private void Orbit(bool clockwise)
    {
        float direction = clockwise ? 1f : -1f;
        _angle += direction * orbitSpeed * Time.deltaTime;

        // With _angle at 0 the offset is (10,0,0) from the player; after 1.57 radians it is about
        // (0,0,10).
        Vector3 circlePosition = new Vector3(Mathf.Cos(_angle), 0, Mathf.Sin(_angle)) * orbitRadius;

        Vector3 targetPosition = _player.transform.position + circlePosition;

        _walk.MoveAgentToPos(targetPosition);
    }
}
