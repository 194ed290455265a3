/*
 * Keeps one persistent manager that holds the game state and the current world. On every scene
 * load, HandleSceneLoaded maps the scene name to a world and sets Playing. It then raises
 * OnWorldChanged and turns the player's spell and mana components on or off. SetState maps each
 * state to Time.timeScale and raises OnGameStateChanged only on a real change. The GoTo methods
 * set CurrentWorld and then load a scene, after which the handler recomputes the world from the
 * scene name.
 */
using System;
using _Core.Scripts;
using Player.Scripts.PortalLogic;
using Player.Spells;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Serialization;
using Recall = Player.Scripts.PortalLogic.Recall;

public class GameManager : MonoBehaviour
{
    public static GameManager Instance { get; private set; }
    public GameState CurrentState { get; private set; }
    public WorldState CurrentWorld { get; private set; }

    private const string OverworldScene = "SpawnArea";
    private const string UnderworldScene = "Underworld_LevelDesign";
    private const string MuseumScene = "GFX_Museum";

    public event Action<GameState> OnGameStateChanged;
    public event Action<WorldState> OnWorldChanged;

    private void Awake()
    {
        // A second instance, for example from reloading a scene, destroys itself, so only the
        // first survives DontDestroyOnLoad.
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }

        Instance = this;
        DontDestroyOnLoad(gameObject);
    }

    private void OnEnable()
    {
        // Pairing this with the removal in OnDisable stops a disabled manager from getting load
        // callbacks.
        SceneManager.sceneLoaded += HandleSceneLoaded;
    }

    private void OnDisable()
    {
        SceneManager.sceneLoaded -= HandleSceneLoaded;
    }


    private void HandleSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        // Clears the near-table flag on every load.
        GameEvents.PlayerNearTable(false);

        // Any other name, the museum included, maps to None.
        CurrentWorld = scene.name switch
        {
            OverworldScene => WorldState.Overworld,
            UnderworldScene => WorldState.Underworld,
            _ => WorldState.None
        };

        // Forces timeScale back to 1 when a load follows Paused or GameOver.
        SetState(GameState.Playing);
        OnWorldChanged?.Invoke(CurrentWorld);
        if (CurrentWorld == WorldState.Overworld)
        {
            Debug.Log("is overworld");
            SetPlayerToSpawnWorld();
        }

        if (CurrentWorld == WorldState.Underworld)
        {
            Debug.Log("is underworld");
            SetPlayerToHeistWorld();
        }
        
        // None also covers any unlisted scene, which gets heist components.
        if (CurrentWorld == WorldState.None)
        {
            Debug.Log("is Museum");
            SetPlayerToHeistWorld();
        }
    }

    public void SetState(GameState newState)
    {
        // On an unchanged state, no event fires and timeScale is not reapplied.
        if (CurrentState == newState)
            return;

        CurrentState = newState;

        // Any other state value leaves Time.timeScale as it was.
        switch (newState)
        {
            case GameState.MainMenu:
            case GameState.Playing:
                Time.timeScale = 1f;
                break;
            case GameState.Paused:
            case GameState.GameOver:
                Time.timeScale = 0f;
                break;
        }

        OnGameStateChanged?.Invoke(newState);
        Debug.Log("State: " + CurrentState.ToString());
    }

    public void GoToOverworld()
    {
        // HandleSceneLoaded reassigns this from the loaded scene's name.
        CurrentWorld = WorldState.Overworld;
        SceneManager.LoadScene(OverworldScene);
    }

    public void GoToUnderworld()
    {
        CurrentWorld = WorldState.Underworld;
        SceneManager.LoadScene(UnderworldScene);
    }

    public void GoToMuseum()
    {
        CurrentWorld = WorldState.None;
        SceneManager.LoadScene(MuseumScene);
    }


    public void PauseGame()
    {
        if (CurrentState == GameState.Playing)
            SetState(GameState.Paused);
    }

    public void ResumeGame()
    {
        if (CurrentState == GameState.Paused)
            SetState(GameState.Playing);
    }

    /// <summary>
    /// In any state other than Paused or Playing, nothing happens.
    /// </summary>
    public void TogglePause()
    {
        if (CurrentState == GameState.Paused)
            ResumeGame();
        else if (CurrentState == GameState.Playing)
            PauseGame();
    }

    [ContextMenu("Trigger Game Over")]
    public void TriggerGameOver()
    {
        SetState(GameState.GameOver);
    }

    private void SpawnPlayer()
    {
        var playerInScene = GameObject.FindGameObjectWithTag("Player");
        if (playerInScene == null) return;

        GameObject target = GameObject.FindGameObjectWithTag("Respawn");
        if (target == null) return;

        var camera = FindAnyObjectByType<Unity.Cinemachine.CinemachineCamera>();

        var inputController = camera.GetComponent<Unity.Cinemachine.CinemachineInputAxisController>();

        var panTilt = camera.GetComponent<Unity.Cinemachine.CinemachinePanTilt>();

        //Deactivate input while placing
        if (inputController != null)
            inputController.enabled = false;

        // Zeroing pan and tilt resets the camera to its default orientation before the move.
        if (panTilt != null)
        {
            panTilt.PanAxis.Value = 0f;
            panTilt.TiltAxis.Value = 0f;
        }
        
        // The player takes the respawn position but always identity rotation.
        playerInScene.transform.SetPositionAndRotation(target.transform.position, Quaternion.identity);

         //Activate input again
        if (inputController != null)
            inputController.enabled = true;
    }


    private void SetPlayerToSpawnWorld()
    {
        var player = GameObject.FindGameObjectWithTag("Player");
        if (!player) return;

        // The spawn world leaves Recall as it is, while the heist world enables it too.
        ToggleComponent<SpellCaster>(player, false);
        ToggleComponent<ManaManager>(player, false);
    }

    private void SetPlayerToHeistWorld()
    {
        var player = GameObject.FindGameObjectWithTag("Player");
        if (!player) return;

        ToggleComponent<SpellCaster>(player, true);
        ToggleComponent<ManaManager>(player, true);
        ToggleComponent<Recall>(player, true);
    }

    private void ToggleComponent<T>(GameObject obj, bool state) where T : Behaviour
    {
        // Uses the first matching component on the object or its children; if none exists, the
        // call does nothing.
        var component = obj.GetComponentInChildren<T>();

        if (component != null)
        {
            component.enabled = state;
        }
    }
}
