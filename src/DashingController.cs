/*
 * Moves the character a fixed distance over several frames, gated by a cooldown. TryDash checks
 * the cooldown, substitutes the facing direction for a zero input, plays the dash sound and starts
 * the Dash coroutine, which steps the CharacterController toward the end point each frame.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(PlayerStats))]
public class DashingController : MonoBehaviour
{
    [SerializeField] private CharacterController controller;
    [SerializeField] private PlayerStats _stats;

    private float _dashDistance;
    private float _dashSpeed;
    private float _dashCooldown;
    
    [SerializeField] private Audio.ScriptableObjects.Sound _dashSound;

    private float _dashLastUsed;
    private bool _isDashing;

    void Start()
    {
        _dashDistance = _stats.DashDistance;
        _dashSpeed = _stats.DashSpeed;
        _dashCooldown = _stats.DashCooldown;
        // Backdating the last use by one cooldown lets the first dash fire at once.
        _dashLastUsed = Time.time - _dashCooldown;
    }

    public void TryDash(Vector3 direction)
    {
        if (Time.time - _dashLastUsed >= _dashCooldown)
        {
            if (direction == Vector3.zero)
            {
                direction = transform.forward;
            }
            FMODUnity.RuntimeManager.PlayOneShot(_dashSound.fmodEvent, transform.position);
            StartCoroutine(Dash(direction.normalized));
            _dashLastUsed = Time.time;
        }
    }

    private IEnumerator Dash(Vector3 direction)
    {
        Vector3 startPos = transform.position;
        Vector3 endPos = startPos + direction * _dashDistance;

        float distance = Vector3.Distance(startPos, endPos);
        float remainingDistance = distance;

        while (remainingDistance > 0)
        {
            Vector3 newPos = Vector3.Lerp(startPos, endPos, 1 - (remainingDistance / distance));
            controller.Move(newPos - transform.position);  // Adjust movement by the controller
            // With distance 6 and speed 30 at 60 fps, 0.5 is removed per frame, so the dash takes
            // about 12 frames; a zero distance skips the loop.
            remainingDistance -= _dashSpeed * Time.deltaTime;
            yield return null;
        }
    }
}
