/*
 * Handles the game-over screen's buttons: restart sends the player back to the overworld through
 * GameManager, and quit closes the application. Enabling the screen clears the UI selection.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace _Core.UI.Scripts
{
public class DeathScreen : MonoBehaviour
{
    [SerializeField] private Button restartButton;
    [SerializeField] private Button quitButton;

    private void Awake()
    {
        restartButton.onClick.AddListener(Respawn);
        quitButton.onClick.AddListener(Quit);
    }

    private void OnEnable()
    {
        EventSystem.current?.SetSelectedGameObject(null);

    }

    private void Respawn()
    {
        GameManager.Instance.GoToOverworld();
    }

    private void Quit()
    {
        Application.Quit();
    }
}
}
