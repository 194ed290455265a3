/*
 * Checks how the UI manager reacts to game input and state changes inside the loaded SpawnArea
 * scene: the spell book, death screen, HUD panels and recall. The constructor registers the
 * scenes, loads SpawnArea and steps once so the load completes and GameManager.Instance is set.
 * AssertUIMode captures the rule that opening a blocking UI swaps the Player action map for the UI
 * map, disables camera look input, and unlocks and shows the cursor. Closing it reverses all of
 * that.
 */
using _Core.Scripts;
using _Core.UI.Scripts;
using Inventory.Scripts.UI;
using TMPro;
using UI.Book.Scripts;
using Unity.Cinemachine;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class UITests : EngineTest
{
    private readonly GameManager _game;

    public UITests()
    {
        Scenes.Register();
        SceneManager.LoadScene("SpawnArea");
        EngineHost.Step();
        _game = GameManager.Instance;
    }

    /// <summary>
    /// Looks panels up by path under the UIManager, so it finds them even while they are inactive.
    /// </summary>
    private static GameObject Panel(string path) => UIManager.Instance.transform.Find(path).gameObject;

    /// <summary>
    /// Presses and then releases the named action, with no step in between.
    /// </summary>
    private static void Press(string action)
    {
        InputSystem.actions[action].Press();
        InputSystem.actions[action].Release();
    }

    private static void AssertUIMode(bool open)
    {
        Assert.Equal(open, !InputSystem.actions.FindActionMap("Player").enabled);
        Assert.Equal(open, InputSystem.actions.FindActionMap("UI").enabled);
        Assert.Equal(open, !Object.FindAnyObjectByType<CinemachineInputAxisController>().enabled);
        Assert.Equal(open ? CursorLockMode.None : CursorLockMode.Locked, Cursor.lockState);
        Assert.Equal(open, Cursor.visible);
    }

    [Fact]
    public void SpellBook_OpensOnItsPagesPausesAndClosesAgain()
    {
        Press("Game/ToggleBook");
        Assert.True(Panel("Book").activeSelf);
        Assert.True(Panel("Book/AbilityPage").activeSelf);
        Assert.False(Panel("HUD").activeSelf);
        // Opening the book pauses the game and freezes time by setting timeScale to 0.
        Assert.Equal((GameState.Paused, 0f), (_game.CurrentState, Time.timeScale));
        AssertUIMode(true);

        Press("Game/ToggleBook");
        Assert.False(Panel("Book").activeSelf);
        Assert.True(Panel("HUD").activeSelf);
        Assert.Equal((GameState.Playing, 1f), (_game.CurrentState, Time.timeScale));
        AssertUIMode(false);

        // The pause action opens the same book on its settings page instead of the ability page.
        Press("Game/Pause");
        Assert.True(Panel("Book/SettingsPage").activeSelf);
        Assert.False(Panel("Book/AbilityPage").activeSelf);
    }

    [Fact]
    public void GameOver_ShowsTheDeathScreenAndASceneLoadRestoresTheHud()
    {
        _game.TriggerGameOver();
        Assert.True(Panel("DeathScreen").activeSelf);
        Assert.False(Panel("HUD").activeSelf);
        AssertUIMode(true);
        // Loading any scene clears the death screen and returns the player to gameplay input.
        SceneManager.LoadScene("GFX_Museum");
        Assert.False(Panel("DeathScreen").activeSelf);
        Assert.True(Panel("HUD").activeSelf);
        AssertUIMode(false);
    }

    [Fact]
    public void Hud_TogglesTheInventoryWhilePlayingAndShowsTableTextAndCollectHand()
    {
        var inventory = Panel("HUD/Inventory");
        Press("Game/ToggleInventory");
        Assert.True(inventory.activeSelf);
        Press("Game/ToggleInventory");
        Assert.False(inventory.activeSelf);
        // While the game is paused the inventory toggle is ignored, so the inventory stays closed
        // after resuming.
        _game.PauseGame();
        Press("Game/ToggleInventory");
        _game.ResumeGame();
        Assert.False(inventory.activeSelf);

        // The crafting text follows the near-table event, and the collect hand shows the item name
        // it is given.
        GameEvents.PlayerNearTable(true);
        Assert.True(Panel("HUD/CraftingText").activeSelf);
        GameEvents.PlayerNearTable(false);
        Assert.False(Panel("HUD/CraftingText").activeSelf);
        UIManager.Instance.ShowCollectHand(true, "Ruby");
        var hand = Object.FindAnyObjectByType<CollectHand>();
        Assert.Equal("Ruby", hand.GetComponent<TextMeshProUGUI>().text);
    }

    [Fact]
    public void DeathScreen_RestartsInTheOverworldOrQuits()
    {
        _game.GoToUnderworld();
        _game.TriggerGameOver();
        // Restart from the underworld loads SpawnArea in the overworld and resumes at normal
        // speed. Quit raises Application.quitting.
        Panel("DeathScreen/Restart").GetComponent<Button>().onClick.Invoke();
        Assert.Equal(("SpawnArea", WorldState.Overworld), (SceneManager.GetActiveScene().name, _game.CurrentWorld));
        Assert.Equal((GameState.Playing, 1f), (_game.CurrentState, Time.timeScale));

        var quit = false;
        Application.quitting += () => quit = true;
        _game.TriggerGameOver();
        Panel("DeathScreen/Quit").GetComponent<Button>().onClick.Invoke();
        Assert.True(quit);
    }

    [Fact]
    public void Recall_ReturnsFromTheUnderworldWithR()
    {
        _game.GoToUnderworld();
        EngineHost.Step();
        // In the underworld, R is held for one step to trigger the recall.
        Keyboard.current.rKey.Press();
        EngineHost.Step();
        Keyboard.current.rKey.Release();
        Assert.Equal(("SpawnArea", WorldState.Overworld), (SceneManager.GetActiveScene().name, _game.CurrentWorld));
    }
}
