/*
 * Trigger volume that tells a list of behaviour agents whether the player is inside by writing
 * their ShouldCircleAroundPlayer blackboard variable. It also keeps its own flag for
 * IsPlayerInside. Entering and staying set the value true, and leaving sets it false.
 */
using System.Collections.Generic;
using Unity.Behavior;
using UnityEngine;

public class PlayerDetector : MonoBehaviour
{
    [SerializeField] private List<BehaviorGraphAgent> BehaviorAgents;
    private bool playerInside;
    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            playerInside = true;
            Debug.Log("Entered trigger");
            foreach (var agent in BehaviorAgents)
            {
                agent.SetVariableValue("ShouldCircleAroundPlayer", true);
            }
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            playerInside = false;
            Debug.Log("Player left circle");
            foreach (var agent in BehaviorAgents)
            {
                agent.SetVariableValue("ShouldCircleAroundPlayer", false);
            }
        }
    }
    
    /// <summary>
    /// Writing the value again on every physics step while the player stays sets it back to true if
    /// something else has cleared it.
    /// </summary>
    private void OnTriggerStay(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            playerInside = true;
            foreach (var agent in BehaviorAgents)
            {
                agent.SetVariableValue("ShouldCircleAroundPlayer", true);
            }
        }
    }
    
    public bool IsPlayerInside()
    {
        return playerInside;
    }
}
