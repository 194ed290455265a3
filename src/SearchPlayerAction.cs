/*
 * Steers a ranged officer that cannot see the player toward the best unobstructed flank point
 * around them, keeping it facing the player, and succeeds once the player is in view. OnStart
 * caches the navigator and flank point list, which OnUpdate rescores every tick.
 */
using System;
using System.Collections.Generic;
using Unity.Behavior;
using Unity.Properties;
using UnityEngine;
using Action = Unity.Behavior.Action;

[Serializable]
[GeneratePropertyBag]
[NodeDescription(name: "SearchPlayer",
    description: "[RangedPoliceOfficer] searches [Player]",
    category: "Action",
    id: "406fc3d5830482f8bb7018b2bef67812")]
public class SearchPlayerAction : Action
{
    [SerializeReference] public BlackboardVariable<GameObject> rangedPoliceOfficer;

    [SerializeReference] public BlackboardVariable<GameObject> player;
    
    [SerializeReference] public BlackboardVariable<bool> playerInView;

    private NavMeshNavigator _navigate;
    List<Flankpoint> flankpoints = new();

    protected override Status OnStart()
    {
        _navigate = rangedPoliceOfficer.Value.GetComponent<NavMeshNavigator>();
        // Replaces the blackboard player with the object tagged Player.
        player.Value = GameObject.FindGameObjectWithTag("Player");
        flankpoints = player.Value.GetComponent<Flankpoints>().flankPositions;
        return Status.Running;
    }

    protected override Status OnUpdate()
    {
        if (!playerInView.Value)
        {
            
            Vector3 optimalFlankPoint = CalculateOptimalFlankpoint(flankpoints, rangedPoliceOfficer.Value.transform.position);
            rangedPoliceOfficer.Value.transform.LookAt(player.Value.transform.position);
            _navigate.MoveAgentToPos(optimalFlankPoint);
            
            return Status.Running;
        }
        else
        {
            // Stops the officer where it stands once the player is seen.
            _navigate.ResetPath();
            
            return Status.Success;
        }
    }
    
    protected override void OnEnd()
    {
    }

    private Vector3 CalculateOptimalFlankpoint(List<Flankpoint> flankpoints, Vector3 currentPos)
    {
        // With no clear point or an empty list, the player's own position is returned.
        Vector3 flankPointPos = player.Value.transform.position;
        float flankValue = float.MinValue;

        foreach (Flankpoint fp in flankpoints)
        {
            float distance = Vector3.Distance(currentPos, fp.transform.position);
            // A point with value 2 at 4 units scores 6, which beats a point with value 1 at 0
            // units, scoring 5.
            float pointValue = fp.flankValue * 5f - distance;
            // Any collider within 1.5 units disqualifies the point.
            bool isClear = !Physics.CheckSphere(fp.transform.position, 1.5f);

            if (pointValue > flankValue && isClear)
            {
                flankValue = pointValue;
                flankPointPos = fp.transform.position;
            }
        }
        return flankPointPos;
    }
}
