/*
 * Turns a two-part gun toward the main camera each frame and gives a separate pivot a springy
 * recoil tilt. Attack and Hit only set a recoil target. Update then aims the gun and, when a
 * recoil pivot is assigned, eases that target back to zero while the applied angle follows it.
 */
using UnityEngine;

namespace Models.Enemies.PoliceDrone.scripts
{
    public class PoliceDroneAnimation : MonoBehaviour, IEnemyAnimation
    {
        [Header("Gun Transforms")]
        [SerializeField] private Transform gunUp;
        [SerializeField] private Transform gunLower;

        [Header("Mesh & Aim")]
        [SerializeField]
        private Transform mesh;

        [SerializeField]
        private Transform aimPoint;

        [Header("Recoil")]
        [SerializeField]
        private Transform recoilPivot;

        [SerializeField]
        private float recoilAngle = -15f;

        [SerializeField]
        [Min(0)]
        private float recoilRecoverySpeed = 1f;

        [SerializeField]
        [Min(0)]
        private float recoilSmoothingSpeed = 1f;

        /// <summary>
        /// Scales how fast the applied recoil follows its target; Hit drops it to 0 and
        /// UpdateRecoil lerps it back to 1 at the recovery speed.
        /// </summary>
        private float _smoothingMultiplier = 1f;
        
        private float _recoilTarget;
        private float _recoilCurrent;

        public bool IsInRange { get; set; }
        public bool IsDead { get; set; }
        public IEnemyAnimation.WeaponIds WeaponId { get; set; }

        public void Attack()
        {
            _recoilTarget = recoilAngle;
        }

        public void Hit()
        {
            // A hit kicks three times as far as a shot: with recoilAngle -15 the target becomes
            // -45, and the zeroed multiplier makes the pivot start slowly and speed up.
            _recoilTarget = recoilAngle * 3;
            _smoothingMultiplier = 0f;
        }

        public void Die()
        {
            IsDead = true;
            Destroy(gameObject);
        }

        private void Update()
        {
            UpdateGunAim();
            if (!recoilPivot)
                return;

            UpdateRecoil();
        }

        private void UpdateGunAim()
        {
            if (!gunUp || !gunLower)
                return;

            var cam = Camera.main;
            if (!cam)
                return;

            var dirWorld = (cam.transform.position - gunUp.position);
            var dirLocal = gunUp.parent
                ? gunUp.parent.InverseTransformDirection(dirWorld)
                : dirWorld;

            // Yaw is taken in the parent's space so gunUp's own rotation does not feed back into
            // it; a camera at local (1, 0, 1) gives 45 degrees.
            var yaw = Mathf.Atan2(dirLocal.x, dirLocal.z) * Mathf.Rad2Deg;
            gunUp.localRotation = Quaternion.AngleAxis(yaw, Vector3.up);

            // Pitch is measured after yaw is applied, so only the vertical part is left; local (0,
            // 1, 1) gives -45, which tilts the forward axis up.
            dirLocal = gunUp.InverseTransformDirection(dirWorld);
            var pitch = -Mathf.Atan2(dirLocal.y, dirLocal.z) * Mathf.Rad2Deg;
            gunLower.localRotation = Quaternion.AngleAxis(pitch, Vector3.right);
        }

        private void UpdateRecoil()
        {
            var deltaTime = Time.deltaTime;
            // The target decays toward zero: with deltaTime 0.02 and recovery speed 1, a -45
            // target becomes -44.1.
            _recoilTarget = Mathf.Lerp(_recoilTarget, 0f, deltaTime * recoilRecoverySpeed);
            _smoothingMultiplier = Mathf.Lerp(_smoothingMultiplier, 1f, deltaTime * recoilRecoverySpeed);
            _recoilCurrent = Mathf.Lerp(_recoilCurrent, _recoilTarget, deltaTime * recoilSmoothingSpeed * _smoothingMultiplier);
            recoilPivot.localRotation = Quaternion.AngleAxis(_recoilCurrent, Vector3.right);
        }
    }
}
