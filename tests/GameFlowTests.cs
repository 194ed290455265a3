/*
 * Drives the game manager through scene switches, pause and game over. Also checks a world rule's
 * log output, an object kept across loads, a cooldown timer and wave-based stat scaling. Scene
 * tests first register builders, so each LoadScene call creates a GameManager and a player, and
 * the manager then sets the world, the state and the player's spell components.
 */
using System.Collections.Generic;
using Enemy.Common;
using Enemy.Common.Behavior;
using Player.Scripts.PortalLogic;
using Player.Spells;
using UnityEngine;
using UnityEngine.SceneManagement;
using WorldRules.Scripts;
using Xunit;
using Object = UnityEngine.Object;

public class GameFlowTests : EngineTest
{
    /// <summary>
    /// Maps all three scene names to one builder, so every load adds a new GameManager object next
    /// to a newly built player.
    /// </summary>
    private static void RegisterWorlds()
    {
        foreach (var scene in new[] { "SpawnArea", "Underworld_LevelDesign", "GFX_Museum" })
            EngineHost.Scenes[scene] = () =>
            {
                new GameObject("GameManager").AddComponent<GameManager>();
                Scenes.Player();
            };
    }

    [Fact]
    public void Start_SetsTheWorldAndThePlayersSpellsForEachScene()
    {
        RegisterWorlds();
        SceneManager.LoadScene("SpawnArea");
        var manager = GameManager.Instance;
        var player = GameObject.FindGameObjectWithTag("Player");
        Assert.Equal(WorldState.Overworld, manager.CurrentWorld);
        Assert.Equal(GameState.Playing, manager.CurrentState);
        Assert.False(player.GetComponent<SpellCaster>().enabled);
        Assert.False(player.GetComponent<ManaManager>().enabled);

        manager.GoToUnderworld();
        // One step lets the switch requested by GoToUnderworld run; the player is then looked up
        // again because the new scene built its own.
        EngineHost.Step();
        player = GameObject.FindGameObjectWithTag("Player");
        // The underworld scene also created a GameManager, yet Instance must still be the first
        // one, so the manager outlives the load.
        Assert.Same(manager, GameManager.Instance);
        Assert.Equal(WorldState.Underworld, manager.CurrentWorld);
        Assert.Equal("Underworld_LevelDesign", SceneManager.GetActiveScene().name);
        Assert.True(player.GetComponent<SpellCaster>().enabled);
        Assert.True(player.GetComponent<ManaManager>().enabled);
        Assert.True(player.GetComponent<Recall>().enabled);

        manager.GoToMuseum();
        // Without a step the world already reads None, and the spells stay enabled from the
        // underworld.
        Assert.Equal(WorldState.None, manager.CurrentWorld);
        Assert.True(GameObject.FindGameObjectWithTag("Player").GetComponent<SpellCaster>().enabled);
    }

    [Fact]
    public void PauseAndGameOver_SetStateAndTimeScale()
    {
        RegisterWorlds();
        SceneManager.LoadScene("SpawnArea");
        var manager = GameManager.Instance;
        var states = new List<GameState>();
        manager.OnGameStateChanged += states.Add;

        manager.TogglePause();
        Assert.Equal(GameState.Paused, manager.CurrentState);
        Assert.Equal(0f, Time.timeScale);
        // Pausing again while paused raises no event; resuming restores Playing and a time scale
        // of 1.
        manager.PauseGame();
        manager.ResumeGame();
        Assert.Equal(1f, Time.timeScale);
        manager.TriggerGameOver();
        // Once the game is over, neither call changes the state or the time scale or raises an
        // event, which leaves exactly three recorded states.
        manager.ResumeGame();
        manager.TogglePause();
        Assert.Equal(GameState.GameOver, manager.CurrentState);
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(new[] { GameState.Paused, GameState.Playing, GameState.GameOver }, states);
    }

    [Fact]
    public void HighGravityWorldRule_LogsItsEffectAndUpgrade()
    {
        var messages = new List<string>();
        Application.logMessageReceived += (message, _, _) => messages.Add(message);
        WorldRule rule = ScriptableObject.CreateInstance<HighGravityWorldRule>();
        rule.ApplyWorldEffect(Vector3.zero, 5f);
        rule.ApplyBookUpgrade();
        Assert.Equal(new[] { "High Gravity World Effect was applied!", "High Gravity Book Upgrade was applied!" }, messages);
    }

    [Fact]
    public void Persistence_KeepsItsObjectAcrossSceneLoads()
    {
        var kept = new GameObject("Kept");
        kept.AddComponent<Persistence>();
        var dropped = new GameObject("Dropped");
        // The step lets Persistence start before the load; the plain object is then destroyed with
        // the old scene, and a destroyed UnityEngine.Object converts to false.
        EngineHost.Step();
        SceneManager.LoadScene("GFX_Museum");
        Assert.True(kept);
        Assert.False(dropped);
    }

    [Fact]
    public void CooldownTimer_IsReadyAtFirstAndAgainAfterItsInterval()
    {
        var timer = new CooldownTimer(2f);
        Assert.True(timer.Ready(0f));
        timer.SetLastTime(10f);
        // Last time 10 plus interval 2 gives 12, so 11.9 is early and 12 itself counts as ready.
        Assert.False(timer.Ready(11.9f));
        Assert.True(timer.Ready(12f));
        timer.SetInterval(5f);
        // With the interval widened to 5, time 14 is under 5 seconds past the last time of 10.
        Assert.False(timer.Ready(14f));
    }

    [Fact]
    public void IncreaseStats_ScalesHealthAndDamageByWaveAndCompounds()
    {
        var stats = new GameObject("Enemy").AddComponent<EnemyStats>();
        stats.health = 100f;
        stats.attackDmg = 10f;
        stats.moveSpeed = 3f;
        // Wave 4 multiplies health and damage by 1.2 (100 to 120, 10 to 12) and leaves move speed
        // alone.
        stats.IncreaseStats(4);
        Assert.Equal(120f, stats.health, 3);
        Assert.Equal(12f, stats.attackDmg, 3);
        Assert.Equal(3f, stats.moveSpeed);
        stats.IncreaseStats(1);
        // Wave 1 then multiplies the already raised value by 1.05: 120 × 1.05 = 126, so repeated
        // calls compound.
        Assert.Equal(126f, stats.health, 3);
    }
}
