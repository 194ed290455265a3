/*
 * Keeps one UI controller alive across scenes. It decides which of the HUD, book and death screen
 * is shown, and whether input goes to the player or to the UI. It follows GameManager's game and
 * world state events, remembers whether the HUD or the book was last active, and restores that
 * choice when play resumes. The book key and the pause key both open the book, on different pages,
 * and both close it when it is open.
 */
using _Core.Scripts;
using UI.Book.Scripts;
using Unity.Cinemachine;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;

namespace _Core.UI.Scripts
{
public class UIManager : MonoBehaviour
{
    [Header("Panels")]
    [SerializeField] private HudPanel hudPanel;
    [SerializeField] private BookPanel bookPanel;
    [SerializeField] private DeathScreen deathScreenPanel;
    
    [SerializeField] private CinemachineInputAxisController cinemachineInputAxisController;

    private UIContext activeContext;

    private InputAction pauseAction;
    private InputAction toggleBookAction;

    public static UIManager Instance { get; private set; }

    private void Awake()
    {
        // A second instance destroys itself, so only the first one survives scene loads.
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }

        Instance = this;
        DontDestroyOnLoad(gameObject);

        var eventSystem = FindAnyObjectByType<EventSystem>();
        if (eventSystem != null)
        {
            // The scene's EventSystem is kept alive with it, so UI input still works after a scene
            // change.
            DontDestroyOnLoad(eventSystem.gameObject);
        }

        hudPanel?.gameObject.SetActive(true);
        bookPanel?.gameObject.SetActive(false);

        toggleBookAction = InputSystem.actions["Game/ToggleBook"];
        pauseAction = InputSystem.actions["Game/Pause"];
    }

    private void Start()
    {
        // Subscribing here needs GameManager.Instance to be set by Start. The current states are
        // applied at once, so the UI matches them without waiting for a change.
        GameManager.Instance.OnGameStateChanged += HandleGameStateChanged;
        GameManager.Instance.OnWorldChanged += HandleWorldStateChanged;
        HandleGameStateChanged(GameManager.Instance.CurrentState);
        HandleWorldStateChanged(GameManager.Instance.CurrentWorld);
    }

    private void OnEnable()
    {
        if (toggleBookAction != null)
        {
            toggleBookAction.performed += OnToggleBook;
        }

        if (pauseAction != null)
        {
            pauseAction.performed += OnEscPressed;
        }
    }

    private void OnDisable()
    {
        if (toggleBookAction != null)
        {
            toggleBookAction.performed -= OnToggleBook;
        }

        if (pauseAction != null)
        {
            pauseAction.performed -= OnEscPressed;
        }
    }

    private void OnDestroy()
    {
        if (GameManager.Instance != null)
        {
            GameManager.Instance.OnGameStateChanged -= HandleGameStateChanged;
            GameManager.Instance.OnWorldChanged -= HandleWorldStateChanged;
        }
    }

    private void HandleGameStateChanged(GameState state)
    {
        // Only GameOver shows the death screen and gives the UI the cursor. Any state other than
        // Playing hides the HUD, and Playing brings back the remembered panel.
        deathScreenPanel?.gameObject.SetActive(state == GameState.GameOver);

        if (state == GameState.GameOver)
            SwitchInputMode(openUI: true);

        if (state == GameState.Playing)
            RestoreContext();
        else
            hudPanel?.gameObject.SetActive(false);
    }

    private void RestoreContext()
    {
        // Any other context value leaves panels and input as they are.
        switch (activeContext)
        {
            case UIContext.Hud:
                hudPanel?.gameObject.SetActive(true);
                bookPanel?.gameObject.SetActive(false);
                SwitchInputMode(openUI: false);
                break;
            case UIContext.Book:
                hudPanel?.gameObject.SetActive(false);
                bookPanel?.gameObject.SetActive(true);
                SwitchInputMode(openUI: true);
                break;
        }
    }

    private void HandleWorldStateChanged(WorldState state)
    {
        if(state != WorldState.None)
        {
            // A new world can bring a new camera rig, so the look controller is searched for again
            // and the HUD becomes the active context.
            cinemachineInputAxisController = FindAnyObjectByType<CinemachineInputAxisController>();
            activeContext = UIContext.Hud;
            RestoreContext();
        }
        
    }
    
    public void ShowCollectHand(bool open, string itemName = "")
    {
        hudPanel.ShowCollectHand(open, itemName);
    }

    public void ShowBook(bool open)
    {        
        // Opening the book pauses the game and closing it resumes play. The context is stored so a
        // later return to Playing shows the same panel.
        activeContext = open ? UIContext.Book : UIContext.Hud;
        SwitchInputMode(open);
        bookPanel.gameObject.SetActive(open);
        hudPanel?.gameObject.SetActive(!open);
        if (open)
        {
            GameManager.Instance.PauseGame();
        }
        else
        {
            GameManager.Instance.ResumeGame();
        }
        
    }

    public void SwitchInputMode(bool openUI)
    {
        // Player and UI action maps are swapped as a pair, and camera look and cursor lock follow
        // the same switch. UI mode frees a visible cursor; player mode locks and hides it.
        var playerMap = InputSystem.actions.FindActionMap("Player");
        var uiMap = InputSystem.actions.FindActionMap("UI");

        if (openUI)
        {
            playerMap.Disable();
            uiMap.Enable();
            if (cinemachineInputAxisController != null)
            {
                cinemachineInputAxisController.enabled = false;
            }

            Cursor.lockState = CursorLockMode.None;
            Cursor.visible = true;
        }
        else
        {
            playerMap.Enable();
            uiMap.Disable();
            if (cinemachineInputAxisController != null)
            {
                cinemachineInputAxisController.enabled = true;
            }

            Cursor.lockState = CursorLockMode.Locked;
            Cursor.visible = false;
        }
    }

    public void OnToggleBook(InputAction.CallbackContext context)
    {
        // Whether the book panel is active decides the direction, whatever the stored context
        // says.
        var isOpen = bookPanel.gameObject.activeSelf;
        
        if (isOpen)
        {
            ShowBook(false);
        }else            
        {
            bookPanel.NavigateToAbility();
            ShowBook(true);
        }
    }

    private void OnEscPressed(InputAction.CallbackContext context)
    {
        var isOpen = bookPanel.gameObject.activeSelf;

        if (isOpen)
        {
            ShowBook(false);
        }
        else
        {
            // Escape opens the book on the settings page instead of the ability page.
            bookPanel.NavigateToSettings();
            ShowBook(true);
        }
    }
}
}
