/*
 * Thin wrapper over a NavMeshAgent that sets the speed before each destination. The one-argument
 * overload uses the move speed read in Start; the other uses a speed passed in by the caller.
 */
using UnityEngine;
using UnityEngine.AI;

public class NavMeshNavigator : MonoBehaviour
{
    NavMeshAgent _Agent;
    private float movementSpeed;
    private void Start()
    {
        _Agent = gameObject.GetComponent<NavMeshAgent>();
        movementSpeed = gameObject.GetComponent<Enemy.Common.EnemyStats>().moveSpeed;
    }

    public void MoveAgentToPos(Vector3 pos)
    {
        _Agent.speed = movementSpeed;
        _Agent.SetDestination(pos);
    }
    
    public void MoveAgentToPos(Vector3 pos, float moveSpeed)
    {
        _Agent.speed = moveSpeed;
        _Agent.SetDestination(pos);
    }

    public void ResetPath()
    {
        _Agent.ResetPath();
    }
}
