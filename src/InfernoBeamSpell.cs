/*
 * While the right mouse button is held, each frame adds to the channel time, charges mana at a
 * rate that grows with that time and, if the charge succeeds, fires the beam: a raycast from the
 * spawn point damages the enemy hit, places a flickering impact light and lays pooled segment
 * objects along a wobbling path to the impact point. Releasing the button or running short of mana
 * resets the channel time and hides the segments and light. The cast light flashes to the beam
 * color, then eases back to an idle glow.
 */
using UnityEngine;
using UnityEngine.InputSystem;
using Enemy;

/// <summary>
/// Fire beam spell with per-segment GameObjects.
/// The raycast mask excludes the EnemyBullet layer
/// so both hitscan and projectile enemies can be damaged.
/// Damage ramps up the longer the beam is held.
/// </summary>
public class InfernoBeamSpell : MonoBehaviour
{
    [Header("References")]
    public ManaManager mana;
    public Transform   spawnPoint;
    public Light       castLight;

    [Header("Beam Settings")]
    public float   baseCostPerSecond = 15f;
    public float   costRampFactor    = 5f;
    public float   range             = 15f;
    public float   baseDamageDPS     = 50f;
    public float   damageRampFactor  = 22.5f;
    public int     segments          = 10;
    public float   beamRadius        = 0.5f;
    public float   jitter            = 0.05f;
    public Color   beamColor         = new Color(1f, 0.45f, 0.05f);
    public Vector3 segmentRotationOffset = new Vector3(1, 0.45f, 0.05f);

    [Header("Beam Visuals")]
    public GameObject segmentPrefab;
    private GameObject[] _segmentObjects;
    private Light _impactLight;


    [Header("Cast Light Settings")]
    public float castLightIntensity = 10f;

    [Header("Impact Light Settings")]
    public float impactLightIntensity = 6f;
    public float impactLightRange     = 3f;
    

    private bool  _channeling;
    private float _lightTimer;
    private float _beamTime;

    void Start()
    {
        BuildSegmentPool();
        BuildImpactLight();
    }

    void Update()
    {
        HandleInput();
        UpdateLight();
    }

    void OnDestroy()
    {
        DestroySegmentPool();
    }

    void BuildSegmentPool()
    {
        if (segmentPrefab == null)
        {
            Debug.LogError(name + ": segmentPrefab is not assigned on InfernoBeamSpell.");
            _segmentObjects = new GameObject[0];
            return;
        }
        // Segments are created once, parented to this object and kept inactive, then reused on
        // every channeled frame instead of being instantiated per frame.
        _segmentObjects = new GameObject[segments];
        for (int i = 0; i < segments; i++)
        {
            GameObject go = Instantiate(segmentPrefab, transform);
            go.name = $"InfernoSegment_{i}";

            Collider col = go.GetComponent<Collider>();
            if (col != null)
            {
                // Removing the collider keeps the beam's own segments from blocking its raycast or
                // colliding with anything.
                Destroy(col);
            }

            go.SetActive(false);
            _segmentObjects[i] = go;
        }
    }

    void DestroySegmentPool()
    {
        if (_segmentObjects == null) return;
        foreach (GameObject go in _segmentObjects)
        {
            if (go != null)
            {
                Destroy(go);
            }

        }
    }

    void BuildImpactLight()
    {
        GameObject lightObj = new GameObject("BeamImpactLight");
        lightObj.transform.SetParent(transform);

        _impactLight           = lightObj.AddComponent<Light>();
        _impactLight.type      = LightType.Point;
        _impactLight.color     = beamColor;
        _impactLight.intensity = 0f;
        _impactLight.range     = impactLightRange;
        _impactLight.shadows   = LightShadows.None;

        lightObj.SetActive(false);
    }

    void HandleInput()
    {
        bool rightHeld          = Mouse.current.rightButton.isPressed;
        bool rightReleasedFrame = Mouse.current.rightButton.wasReleasedThisFrame;

        if (rightHeld)
        {
            _beamTime += Time.deltaTime;
            // Cost per second grows linearly with channel time: after 2 s it is 15 + 5 × 2 = 25,
            // about 0.42 mana in a 60 fps frame.
            float cost = (baseCostPerSecond + costRampFactor * _beamTime) * Time.deltaTime;

            if (mana.TrySpendMana(cost))
            {
                Channel();
            }
            // After the spend, if the remaining mana cannot cover another frame at the current
            // cost, the beam stops; this also runs when the spend failed. Because stopping resets
            // the channel time, a still-held button restarts at the base cost.
            if (mana.currentMana < cost)
            {
                StopChanneling();
            }
        }

        if (rightReleasedFrame)
        {
            StopChanneling();
        }
    }

    void Channel()
    {
        _channeling = true;

        // Without a hit, the beam ends at full range straight ahead and no impact light is shown.
        Vector3 impactPoint = spawnPoint.position + spawnPoint.forward * range;
        bool hit = false;

        // Fire from spawnPoint on all layers except the bullet layer
        // This way both hitscan enemies and projectile enemies can be damaged
        int layerMask = ~LayerMask.GetMask("EnemyBullet");

        if (Physics.Raycast(spawnPoint.position, spawnPoint.forward, out RaycastHit hitInfo, range, layerMask))
        {
            Debug.Log("Hit " + hitInfo.collider.name + " on layer " + LayerMask.LayerToName(hitInfo.collider.gameObject.layer));
            impactPoint = hitInfo.point;
            hit = true;

            if (hitInfo.collider.CompareTag("Enemy"))
            {
                EnemyHealth enemy = hitInfo.collider.GetComponentInParent<EnemyHealth>();
                if (enemy != null)
                {
                    // Damage per second ramps the same way: at 2 s it is 50 + 22.5 × 2 = 95,
                    // scaled by frame time.
                    float dps          = baseDamageDPS + damageRampFactor * _beamTime;
                    float damageThisTick = dps * Time.deltaTime;
                    enemy.TakeDamage(damageThisTick);
                }
            }
        }

        _impactLight.gameObject.SetActive(hit);
        if (hit)
        {
            _impactLight.transform.position = impactPoint;
            // Intensity pulses between 85% and 100% of the configured value.
            _impactLight.intensity =
                impactLightIntensity * (0.85f + 0.15f * Mathf.Sin(Time.time * 40f));
        }

        // With an empty pool the method ends here, so the cast light is not refreshed either.
        if (_segmentObjects.Length == 0) return;

        Vector3 beamDir = (impactPoint - spawnPoint.position).normalized;
        // A reference axis nearly parallel to the beam would make the cross product close to zero,
        // so for beams within about 18 degrees of vertical the right axis is used instead.
        Vector3 tempUp  = Mathf.Abs(Vector3.Dot(beamDir, Vector3.up)) > 0.95f
                          ? Vector3.right
                          : Vector3.up;
        Vector3 beamRight = Vector3.Cross(beamDir, tempUp).normalized;
        Vector3 beamUp    = Vector3.Cross(beamDir, beamRight).normalized;

        // The endpoints stay fixed at the spawn point and impact point, so only interior points
        // wobble.
        Vector3[] points = new Vector3[segments + 1];
        points[0]        = spawnPoint.position;
        points[segments] = impactPoint;

        for (int i = 1; i < segments; i++)
        {
            float t  = (float)i / segments;
            // Noise is remapped from about 0..1 to -1..1; offsetting each point's sample by 0.7
            // and scrolling with time makes neighbours move differently and the shape change every
            // frame. With jitter 0.05 a point shifts up to about 0.05 units on each perpendicular
            // axis.
            float nx = (Mathf.PerlinNoise(i * 0.7f,        Time.time * 6f) - 0.5f) * 2f;
            float ny = (Mathf.PerlinNoise(i * 0.7f + 50f, Time.time * 6f) - 0.5f) * 2f;
            Vector3 wobble = (beamRight * nx + beamUp * ny) * jitter;
            points[i] = Vector3.Lerp(spawnPoint.position, impactPoint, t) + wobble;
        }

        for (int i = 0; i < segments; i++)
        {
            Vector3 start  = points[i];
            Vector3 end    = points[i + 1];
            Vector3 mid    = (start + end) * 0.5f;
            float   length = Vector3.Distance(start, end);

            GameObject seg        = _segmentObjects[i];
            seg.SetActive(true);
            seg.transform.position  = mid;
            seg.transform.up        = (end - start).normalized;
            // Rotate from cylinder's default Y-axis pointing to the desired beam direction, then apply the rotation offset
            seg.transform.rotation *= Quaternion.Euler(segmentRotationOffset);
            // A mesh 2 units tall and 1 wide, like Unity's built-in cylinder, spans exactly one
            // segment at half-length Y scale, with X and Z setting the diameter.
            seg.transform.localScale = new Vector3(
                beamRadius * 2f,
                length * 0.5f,
                beamRadius * 2f
            );
        }

        ApplyLight(beamColor, 0.05f);
    }

    void StopChanneling()
    {
        _beamTime   = 0f;
        // The channel time is cleared before the early return, so calling this while the beam is
        // already off still resets the ramp.
        if (!_channeling) return;
        _channeling = false;

        if (_segmentObjects != null)
        {
            foreach (var go in _segmentObjects)
            {
                if (go != null)
                {
                    go.SetActive(false);
                }
            }
        }

        _impactLight.gameObject.SetActive(false);
    }

    void ApplyLight(Color col, float duration)
    {
        castLight.color     = col;
        castLight.intensity = castLightIntensity;
        _lightTimer         = duration;
    }

    void UpdateLight()
    {
        if (_lightTimer > 0)
        {
            _lightTimer -= Time.deltaTime;
            return;
        }

        float flicker = 0.1f + 0.1f * Mathf.Sin(Time.time * 2f);
        castLight.color     = Color.Lerp(castLight.color, beamColor,  Time.deltaTime * 5f);
        castLight.intensity = Mathf.Lerp(castLight.intensity, flicker, Time.deltaTime * 5f);
    }
}
