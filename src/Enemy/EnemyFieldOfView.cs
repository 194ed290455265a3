/*
 * Every 0.2 seconds, a coroutine started in Start looks for a target on targetMask within
 * viewRadius. It keeps the target only if it lies inside the view cone and no obstacleMask
 * collider blocks the line to it. It then publishes the result as inRange and as the playerInView
 * behavior-graph variable. visibleTargets is cleared at every scan, so it reflects only the latest
 * one.
 */
using System.Collections;
using System.Collections.Generic;
using Unity.Behavior;
using UnityEngine;

namespace Enemy
{
    public class EnemyFieldOfView : MonoBehaviour
    {
        public float viewRadius;
        [Range(0, 360)]
        public float viewAngle;

        public LayerMask targetMask;
        public LayerMask obstacleMask;

        public List<Transform> visibleTargets;

        readonly float _scanDelay = 0.2f;

        [SerializeField] private BehaviorGraphAgent BehaviorAgent;
        public bool inRange;
        void Start()
        {
            StartCoroutine(ViewRoutine(_scanDelay));
        }

        private IEnumerator ViewRoutine(float delay)
        {
            while (true)
            {
                // Waiting before scanning means inRange stays false until 0.2 seconds after Start.
                yield return new WaitForSeconds(delay);
                GetTargetsInView();
                PlayerIsVisible();
            }
        }

        public Vector3 VecFromAngle(float angleInDeg)
        {
            // The angle is measured from +Z toward +X on the horizontal plane; 90 degrees gives
            // (1, 0, 0).
            return new Vector3(Mathf.Sin(angleInDeg * Mathf.Deg2Rad), 0, Mathf.Cos(angleInDeg * Mathf.Deg2Rad));
        }

        public void PlayerIsVisible()
        {
            // The overlap buffer in GetTargetsInView holds one collider, so the list has at most
            // one entry, and a count of one means that target was seen.
            if (visibleTargets.Count == 1)
            {
                inRange = true;
                BehaviorAgent.SetVariableValue("playerInView", true);
            }
            else
            {
                inRange = false;
                BehaviorAgent.SetVariableValue("playerInView", false);
            }
        }

        void GetTargetsInView()
        {
            visibleTargets.Clear();
            Collider[] targetsInViewRadius = new Collider[1];
            int size = Physics.OverlapSphereNonAlloc(transform.position, viewRadius, targetsInViewRadius,targetMask);

            for(int i = 0; i<size; i++)
            {
                Transform target = targetsInViewRadius[i].transform;
                Vector3 dirToTarget = (target.position - transform.position).normalized;
            
            	// This allows half the view angle on each side of forward: with viewAngle 90,
            	// targets up to 45 degrees off forward pass.
            	if (Vector3.Angle(transform.forward, dirToTarget) < (viewAngle/2))
            	{
                	float distanceToTarget = Vector3.Distance(transform.position, target.position);
                	// Any obstacleMask hit between this position and the target hides it.
                	if (!Physics.Raycast(transform.position, dirToTarget, distanceToTarget, obstacleMask))
                	{
                    	visibleTargets.Add(target);
                	}
            	}
        	}
		}
    }
}
