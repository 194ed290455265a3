/*
 * Plays an FMOD footstep one-shot at the player's position while the CharacterController is
 * grounded and moving faster than 0.1 units per second, spacing steps by stepInterval seconds.
 */
using FMODUnity;
using UnityEngine;

namespace Audio
{
    public class AudioManager : MonoBehaviour
    {
        [SerializeField] private EventReference footstepEvent;
        [SerializeField] private CharacterController playerController;
        [SerializeField] private float stepInterval = 0.4f;

        private float stepTimer;

        void Update()
        {
            if (playerController == null) return;

            bool isMoving = playerController.velocity.magnitude > 0.1f && playerController.isGrounded;

            if (isMoving)
            {
                stepTimer -= Time.deltaTime;
                if (stepTimer <= 0f)
                {
                    RuntimeManager.PlayOneShot(footstepEvent, playerController.transform.position);
                    stepTimer = stepInterval;
                }
            }
            else
            {
                // Resetting to zero while standing still makes the first step of new movement play
                // on its first moving frame instead of after a delay.
                stepTimer = 0f;
            }
        }
    }
}
