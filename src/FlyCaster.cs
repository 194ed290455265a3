/*
 * Casts a cloud projectile on the V key when enough mana can be spent, otherwise flashes the cast
 * light red. A successful cast spawns the prefab at the spawn point, briefly widens the camera
 * field of view and flashes the light green. The light timer shared by ApplyLight,
 * TriggerManaFailure and UpdateVisuals holds a flash at full intensity until it runs out, after
 * which the light eases back to its idle glow.
 */
using UnityEngine;
using System.Collections;
using Unity.Cinemachine;
using UnityEngine.InputSystem;

public class FlyCaster : MonoBehaviour
{
    public CinemachineCamera Cam;
    public ManaManager mana;
    public Transform spawnPoint;
    public Light castLight;
    public GameObject flyPrefab;

    private float _lightTimer;

    public float castLightIntensity = 10f;
    public float flyCloudCost = 20f;
    
    [SerializeField] private Audio.ScriptableObjects.Sound flySound;

    void Update()
    {
        HandleInput();
        UpdateVisuals();
    }

    void HandleInput()
    {
        if (Keyboard.current.vKey.wasPressedThisFrame)
        {
            if (mana.TrySpendMana(flyCloudCost))
            {
                CastFlyCloud();
            }
            else
            {
                TriggerManaFailure();
            }

        }

    }
    void CastFlyCloud()
    {
        // Play FMOD sound
        FMODUnity.RuntimeManager.PlayOneShot(flySound.fmodEvent, transform.position);

        Instantiate(flyPrefab, spawnPoint.position, spawnPoint.rotation);
        StartCoroutine(CameraFOVPulse());
        ApplyLight(new Color(0.4f, 1f, 0.2f), 0.15f);
    }

    void ApplyLight(Color col, float time)
    {
        castLight.color = col;
        castLight.intensity = castLightIntensity;
        _lightTimer = time;
    }


    void TriggerManaFailure()
    {
        castLight.color = Color.red;
        castLight.intensity = castLightIntensity;
        _lightTimer = 0.1f;
    }

    void UpdateVisuals()
    {
        // While a flash is active the idle easing is skipped, so the flash color and intensity
        // stay fixed for 0.15 s after a cast or 0.1 s after a failure.
        if (_lightTimer > 0)
        {
            _lightTimer -= Time.deltaTime;
            return;
        }

        Color baseColor = new Color(0.4f, 1f, 0.2f);
        // Idle intensity swings between 0 and 0.2 with a period of about 3.1 seconds.
        float flicker = 0.1f + 0.1f * Mathf.Sin(Time.time * 2f);

        castLight.color = Color.Lerp(castLight.color, baseColor, Time.deltaTime * 5f);
        castLight.intensity = Mathf.Lerp(castLight.intensity, flicker, Time.deltaTime * 5f);
    }

    private IEnumerator CameraFOVPulse()
    {
        float baseFOV = Cam.Lens.FieldOfView;
        float elapsed = 0f;

        while (elapsed < 0.08f)
        {
            // The view starts 4 degrees wider and returns to the base value over 0.08 s.
            Cam.Lens.FieldOfView = Mathf.Lerp(baseFOV + 4f, baseFOV, elapsed / 0.08f);
            elapsed += Time.deltaTime;
            yield return null;
        }

        Cam.Lens.FieldOfView = baseFOV;
    }
}
