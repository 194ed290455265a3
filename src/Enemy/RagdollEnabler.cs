/*
 * Switches an enemy between animated and ragdoll states. Ragdoll mode turns off the Animator and
 * NavMeshAgent, makes the child rigidbodies found in Awake physics-driven and enables the child
 * colliders; the reverse restores animation. The root object's own rigidbody and colliders are
 * left unchanged in both modes.
 */
using UnityEngine;
using UnityEngine.AI;

namespace Enemy
{
    public class RagdollEnabler : MonoBehaviour
    {
        [Header("Optional References")]
        [SerializeField] private Animator animator;

        private Rigidbody[] _rigidbodies;
        private Collider[] _colliders;
        private bool _isRagdoll;
        
        [SerializeField] private NavMeshAgent _agent;
    
        private void Awake()
        {
            // Collect all child rigidbodies
            _rigidbodies = GetComponentsInChildren<Rigidbody>();
            // Only components present when Awake runs are toggled later.
            _colliders = GetComponentsInChildren<Collider>();

            // Initially disable ragdoll physics
            SetRagdollState(false);
        }

        public void EnableRagdoll()
        {
            // The _isRagdoll guard makes repeated calls no-ops. Awake calls SetRagdollState
            // directly because DisableRagdoll would return early while _isRagdoll is still false.
            if (_isRagdoll) return;
            SetRagdollState(true);
            _isRagdoll = true;
        }

        public void DisableRagdoll()
        {
            if (!_isRagdoll) return;
            SetRagdollState(false);
            _isRagdoll = false;
        }

        private void SetRagdollState(bool enabled)
        {
            // Toggle animator
            if (animator != null)
                animator.enabled = !enabled;
            
            if (_agent != null)
                _agent.enabled = !enabled;

            // Toggle all ragdoll rigidbodies
            foreach (var rb in _rigidbodies)
            {
                if (rb.transform == transform) continue; // skip root
                // Kinematic bodies follow the animated transforms, while non-kinematic ones are
                // moved by physics.
                rb.isKinematic = !enabled;
                rb.detectCollisions = enabled;
            }

            // Toggle all ragdoll colliders
            foreach (var col in _colliders)
            {
                if (col.transform == transform) continue;
                col.enabled = enabled;
            }
        }
    }
}
