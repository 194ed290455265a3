/*
 * Sends the player to the overworld through GameManager on the frame R goes down.
 */
using UnityEngine;
using UnityEngine.InputSystem;

namespace Player.Scripts.PortalLogic
{
    public class Recall : MonoBehaviour
    {
        void Update()
        {
            if (Keyboard.current.rKey.wasPressedThisFrame)
            {
                GameManager.Instance.GoToOverworld();
            }
        }
    }
}
