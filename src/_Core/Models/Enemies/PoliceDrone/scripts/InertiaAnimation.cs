/*
 * Tilts an object as if it had inertia, based on how it moves in its own local space. Each frame
 * UpdateVelocity turns the position change into a smoothed local velocity. UpdateRotation then
 * maps chosen velocity components to per-axis target angles, moves each axis toward its target
 * with a spring-damper, and applies the result on top of the rotation captured in Start. Spring
 * state lives inside each AxisSettings, so the three axes swing independently.
 */
using UnityEngine;

namespace _Core.Models.Enemies.PoliceDrone.scripts
{
    public class InertiaAnimation : MonoBehaviour
    {
        [Header("Velocity Smoothing")]
        public float velocitySmoothTime = 0.12f;

        [Header("Velocity Smoothing")]
        public AxisSettings xAxis = new AxisSettings();
        /// <summary>
        /// By default forward (Z) velocity tilts around X, Y never tilts, and sideways (X) velocity
        /// rolls around Z in the opposite direction.
        /// </summary>
        public AxisSettings yAxis = new AxisSettings { velocitySource = AxisSettings.VelocitySource.None };
        public AxisSettings zAxis = new AxisSettings { velocitySource = AxisSettings.VelocitySource.X, invert = true };

        [Header("Debug")]
        public bool showGizmos = true;

        // -------------------------------------------------------
        // Private state
        // -------------------------------------------------------

        private Quaternion _initialLocalRotation;
        /// <summary>
        /// Position from the previous frame, used to derive velocity by finite difference.
        /// </summary>
        private Vector3 _previousPosition;
        private Vector3 _smoothedVelocity;
        /// <summary>
        /// Internal state that SmoothDamp carries between calls.
        /// </summary>
        private Vector3 _velocitySmoothRef;

        // -------------------------------------------------------
        // Unity callbacks
        // -------------------------------------------------------

        void Start()
        {
            // Tilts are applied relative to this starting rotation, so the object's authored
            // orientation is kept.
            _initialLocalRotation = transform.localRotation;
            _previousPosition     = transform.position;
        }

        void Update()
        {
            UpdateVelocity();
            UpdateRotation();
        }

        // -------------------------------------------------------
        // Velocity
        // -------------------------------------------------------

        private void UpdateVelocity()
        {
            // Frames with no elapsed time, such as when time scale is zero, would divide by zero;
            // the stored position then stays at the last real frame.
            if (Time.deltaTime == 0f) return;

            // Velocity is expressed in local space so the object feels
            // correct relative to its own forward direction.
            var rawVelocity = transform.InverseTransformDirection(
                (transform.position - _previousPosition) / Time.deltaTime
            );
            _previousPosition = transform.position;

            _smoothedVelocity = Vector3.SmoothDamp(
                _smoothedVelocity,
                rawVelocity,
                ref _velocitySmoothRef,
                velocitySmoothTime
            );
        }

        // -------------------------------------------------------
        // Rotation
        // -------------------------------------------------------

        private void UpdateRotation()
        {
            // Targets come from this frame's smoothed velocity, so UpdateVelocity has to run
            // first, as Update does.
            StepSpring(ref xAxis, ComputeTargetAngle(xAxis));
            StepSpring(ref yAxis, ComputeTargetAngle(yAxis));
            StepSpring(ref zAxis, ComputeTargetAngle(zAxis));

            var qX = Quaternion.AngleAxis(xAxis.currentAngle, Vector3.right);
            var qY = Quaternion.AngleAxis(yAxis.currentAngle, Vector3.up);
            var qZ = Quaternion.AngleAxis(zAxis.currentAngle, Vector3.forward);

            // Intrinsic Tait–Bryan (X → Y → Z), right-to-left in practice.
            transform.localRotation = _initialLocalRotation * qX * qY * qZ;
        }

        /// <summary>
        /// Maps a velocity component to a target angle (degrees) for one axis.
        /// Springs toward 0 when velocity is zero.
        /// </summary>
        private float ComputeTargetAngle(AxisSettings axis)
        {
            if (axis.velocitySource == AxisSettings.VelocitySource.None)
                return 0f;   // axis not driven by velocity — springs to rest

            var source = axis.velocitySource switch
            {
                AxisSettings.VelocitySource.X => _smoothedVelocity.x,
                AxisSettings.VelocitySource.Y => _smoothedVelocity.y,
                AxisSettings.VelocitySource.Z => _smoothedVelocity.z,
                _ => 0f
            };

            if (axis.invert) source = -source;

            // With multiplier 1 and maxAngle 30, an X velocity of 2 on the inverted Z axis gives
            // -2 degrees; a velocity of 40 would give -40 and clamp to -30.
            return Mathf.Clamp(source * axis.multiplier, -axis.maxAngle, axis.maxAngle);
        }

        /// <summary>Steps a spring-damper inline: updates currentAngle and angularVelocity toward targetAngle.</summary>
        private static void StepSpring(ref AxisSettings axis, float targetAngle)
        {
            // Semi-implicit Euler: angular velocity is updated first and the angle uses the new
            // value. With spring 12, damping 3, angle 0, target 10, no angular velocity and
            // deltaTime 0.02, acceleration is 120, angular velocity 2.4 and the angle 0.048.
            // Default damping is below 2 * sqrt(12), about 6.9, so the axes overshoot.
            var acceleration   = -axis.spring * (axis.currentAngle - targetAngle)
                                 - axis.damping * axis.angularVelocity;
            axis.angularVelocity += acceleration * Time.deltaTime;
            axis.currentAngle    += axis.angularVelocity * Time.deltaTime;
        }

        // -------------------------------------------------------
        // Gizmos
        // -------------------------------------------------------

        void OnDrawGizmosSelected()
        {
            if (!showGizmos) return;

            Gizmos.color = Color.cyan;
            // Draws a tenth of the smoothed velocity as a ray from the object's position.
            Gizmos.DrawRay(transform.position, _smoothedVelocity * 0.1f);
        }

        // -------------------------------------------------------
        // Axis settings
        // -------------------------------------------------------

        [System.Serializable]
        public class AxisSettings
        {
            public enum VelocitySource { X, Y, Z, None }

            [Tooltip("Which velocity axis drives this rotation")]
            public VelocitySource velocitySource = VelocitySource.Z;

            [Tooltip("How strongly velocity is converted into rotation")]
            public float multiplier = 1f;

            [Tooltip("Maximum rotation angle in degrees")]
            public float maxAngle = 30f;

            [Tooltip("Spring stiffness — higher values return faster and reduce overshoot")]
            public float spring = 12f;

            [Tooltip("Damping — lower values produce more overshoot (critical damping ≈ 2 * sqrt(spring))")]
            public float damping = 3f;

            [Tooltip("Invert direction")]
            public bool invert;

            // Per-axis spring state, not shown in inspector
            [HideInInspector] public float currentAngle;
            /// <summary>
            /// Persists between frames; currentAngle is the angle UpdateRotation actually applies.
            /// </summary>
            [HideInInspector] public float angularVelocity;
        }
    }
}
