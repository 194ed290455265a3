/*
 * Throws grenade prefabs from a throw point and marks where each one is predicted to land. Throw
 * is limited by its own three-second timer, and calls made while that timer is not ready do
 * nothing. When ready, it steps a ballistic path forward from the launch velocity and places a
 * short-lived marker at the first surface hit. It then spawns the grenade with that same launch
 * velocity.
 */
using Enemy.Common.Behavior;
using UnityEngine;

public class GrenadeThrow : MonoBehaviour
{
    [SerializeField] private Transform _throwPoint;
    [SerializeField] private GameObject _grenadePrefab;
    [SerializeField] private float _throwForce;
    /// <summary>
    /// This sets the prediction resolution: 200 steps of 0.05 s cover 10 s of flight.
    /// </summary>
    [SerializeField] private float _simulationStep = 0.05f;
    [SerializeField] private int _maxSteps = 200;
    [SerializeField] private GameObject _hitMarker;
    
    private float throwTime = 3;
    private CooldownTimer _timer;

    private GameObject _markerInstance;
    // Start is called once before the first execution of Update after the MonoBehaviour is created
    void Start()
    {
        _timer = new CooldownTimer(throwTime);
    }

    public void Throw()
    {
        if (_timer.Ready(Time.time))
        {
            if (TryGetImpactPoint(out Vector3 impactPoint, out Vector3 hitNormal) && _hitMarker != null)
            {
                _markerInstance = Object.Instantiate(_hitMarker);
                // Lifting the marker 0.01 along the normal keeps it off the surface itself; it is
                // aligned to the normal and removed after two seconds.
                _markerInstance.transform.position = impactPoint + hitNormal * 0.01f;
                _markerInstance.transform.rotation = Quaternion.FromToRotation(Vector3.up, hitNormal) * Quaternion.Euler(90f, 0f, 0f);
                Destroy(_markerInstance, 2f);
            }

            ThrowGrenade();
            _timer.SetLastTime(Time.time);
        }
    }
    
    
    private bool TryGetImpactPoint(out Vector3 impactPoint, out Vector3 hitNormal)
    {
        Vector3 currentPosition = _throwPoint.position;
        // This starting velocity matches the VelocityChange force in ThrowGrenade, so the
        // prediction and the real throw begin at the same speed.
        Vector3 currentVelocity = _throwPoint.forward * _throwForce;
        hitNormal = Vector3.up;

        for (int i = 0; i < _maxSteps; i++)
        {
            // Euler step: 20 units/s forward over 0.05 s moves 1 unit, and gravity adds about
            // -0.49 units/s of vertical speed per step.
            Vector3 nextPosition = currentPosition + currentVelocity * _simulationStep;

            Vector3 segment = nextPosition - currentPosition;

            if (Physics.SphereCast(currentPosition, 0.1f, segment.normalized, out RaycastHit hit, segment.magnitude))
            {
                // A player hit does not count as an impact; the path continues from the hit point
                // with gravity applied.
                if (hit.collider.CompareTag("Player"))
                {
                    // Player checker
                    currentPosition = hit.point;
                    currentVelocity += Physics.gravity * _simulationStep;
                    continue;
                }

                impactPoint = hit.point;
                hitNormal = hit.normal;
                return true;
            }

            currentVelocity += Physics.gravity * _simulationStep;
            currentPosition = nextPosition;
        }

        // If no surface is reached within the step limit, no marker is placed.
        impactPoint = Vector3.zero;
        return false;
    }
    
    void ThrowGrenade()
    {
        var grenade = Instantiate(_grenadePrefab, _throwPoint.transform.position, _throwPoint.transform.rotation);
        Rigidbody rb = grenade.GetComponent<Rigidbody>();
            
        rb.AddForce(_throwPoint.forward * _throwForce, ForceMode.VelocityChange);
        rb.angularVelocity = Vector3.zero;
    }
}
