/*
 * Counts the non-null swarm members, subscribes to each one's death, and destroys the leader when
 * the count falls to zero; with none counted, it stays.
 */
using Enemy;
using Unity.Behavior;
using UnityEngine;

public class SwarmLeaderHealth : MonoBehaviour
{
    [SerializeField] private EnemyHealth[] swarmMembers;

    private int _aliveCount;
    void Start()
    {
        foreach (var member in swarmMembers)
        {
            if(member == null)
                continue;
            _aliveCount++;
            member.SubscribeToDeath(OnMemberDied);
        }
    }
    
    private void OnMemberDied()
    {
        _aliveCount--;
        
        if(_aliveCount <= 0)
            Destroy(gameObject);
    }
}
