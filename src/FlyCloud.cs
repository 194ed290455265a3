/*
 * Flies forward until it touches an enemy-tagged collider, then sticks to it: physics stops, its
 * collider is disabled, it becomes a child of the hit object and applies damage on a repeating
 * timer while growing toward the target scale. A cloud that hits nothing by maxFlightTime is
 * destroyed; one that has latched on is destroyed after its last tick.
 */
using UnityEngine;
using Enemy;

public class FlyCloud : MonoBehaviour
{
    public float speed = 15f;
    public float damagePerTick = 10f;
    public float tickInterval = 1f;
    public int totalTicks = 5;
    public Vector3 targetScale = new Vector3(3f, 3f, 3f);
    public float maxFlightTime = 2f;


    private bool _hit;
    private EnemyHealth _target;
    private Vector3 _startScale;
    private float _scaleTimer;
    private float _scaleDuration;
    private int _ticksApplied;

    void Start()
    {
        GetComponent<Rigidbody>().linearVelocity = transform.forward * speed;
        // Growth spans all ticks: with the defaults, 1 s times 5 ticks gives 5 s, so the cloud
        // reaches full size as the fifth tick lands.
        _scaleDuration = tickInterval * totalTicks;

        Invoke(nameof(DestroyIfMissed), maxFlightTime);
    }

    void DestroyIfMissed()
    {
        if (!_hit)
            Destroy(gameObject);
    }

    void Update()
    {
        if (!_hit) return;

        if (_scaleTimer < _scaleDuration)
        {
            _scaleTimer += Time.deltaTime;
            float t = Mathf.Clamp01(_scaleTimer / _scaleDuration);
            transform.localScale = Vector3.Lerp(_startScale, targetScale, t);
        }
    }

    void OnCollisionEnter(Collision collision) => HitObject(collision.collider);
    void OnTriggerEnter(Collider other)        => HitObject(other);

    void HitObject(Collider col)
    {
        if (_hit) return;
        // Non-enemy contacts are ignored, leaving the cloud in flight.
        if (!col.CompareTag("Enemy")) return;

        _hit    = true;
        _target = col.GetComponentInParent<EnemyHealth>();

        var rb  = GetComponent<Rigidbody>();
        var ownCollider = GetComponent<Collider>();
        if (rb   != null) { rb.linearVelocity = Vector3.zero; rb.isKinematic = true; }
        if (ownCollider != null) { ownCollider.enabled = false; }

        _startScale = transform.localScale;
        transform.SetParent(col.transform);

        InvokeRepeating(nameof(ApplyTick), tickInterval, tickInterval);
    }

    void ApplyTick()
    {
        // Ticks still count when no health component was found, so the cloud is removed on
        // schedule either way.
        if (_target != null)
            _target.TakeDamage(damagePerTick);

         _ticksApplied++;
        if (_ticksApplied >= totalTicks)
        {
            CancelInvoke(nameof(ApplyTick));
            Destroy(gameObject);
        }
    }
}
