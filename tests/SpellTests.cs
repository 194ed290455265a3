/*
 * Drives the player's spells through simulated mouse and keyboard input against an enemy placed
 * six units ahead. The tests check mana cost, damage, visual effects and how long each spell
 * lasts. The constructor creates a GameManager before the player so that GameManager.Instance
 * exists, then steps once so all startup code has run before each test.
 */
using System.Linq;
using Enemy;
using Enemy.Common;
using Player.Scripts.Health;
using Unity.Cinemachine;
using UnityEngine;
using UnityEngine.InputSystem;
using Xunit;
using Object = UnityEngine.Object;

public class SpellTests : EngineTest
{
    private readonly GameObject _player;
    private readonly ManaManager _mana;
    private readonly EnemyHealth _enemy;

    public SpellTests()
    {
        new GameObject("GameManager").AddComponent<GameManager>();
        _player = Scenes.Player();
        _mana = _player.GetComponent<ManaManager>();
        _enemy = Enemy<EnemyStats>(new Vector3(0f, 0f, 6f));
        EngineHost.Step();
    }

    /// <summary>
    /// Holds the button down for exactly one step so the press is seen, then releases it.
    /// </summary>
    private static void Click(ButtonControl button)
    {
        button.Press();
        EngineHost.Step();
        button.Release();
    }

    /// <summary>
    /// Turns the camera's parent half a turn so that spells are cast away from the enemy.
    /// </summary>
    private static void AimAway() => Camera.main.transform.parent.localRotation = Quaternion.Euler(0f, 180f, 0f);

    [Fact]
    public void Health_RegeneratesAndEndsTheGameAtZero()
    {
        var health = _player.GetComponent<Health>();
        // After 30 damage and one second of regeneration, health is back to about 72 and the state
        // stays MainMenu. Another 80 damage then takes health below zero and switches the state to
        // GameOver.
        health.TakeDamage(30f);
        Run(1f);
        Assert.Equal(72f, Get<float>(health, "_currentHealth"), 1);
        Assert.Equal(GameState.MainMenu, GameManager.Instance.CurrentState);
        health.TakeDamage(80f);
        Assert.Equal(GameState.GameOver, GameManager.Instance.CurrentState);
    }

    [Fact]
    public void Fireball_FliesHurtsTheEnemyAndExplodes()
    {
        var beside = Enemy<EnemyStats>(new Vector3(3f, 0f, 6f));
        // A fireball costs 20 mana. Its explosion takes 40 from both the target and the enemy
        // three units beside it, leaving each at 60.
        Click(Mouse.current.leftButton);
        Assert.Equal(80f, _mana.currentMana, 0);
        Assert.NotNull(Object.FindAnyObjectByType<Fireball>());
        Run(0.5f);
        Assert.Equal(60f, HealthOf(_enemy));
        Assert.Equal(60f, HealthOf(beside));
        Assert.Equal(1, Played("event:/Spells/FireballHit"));
        Assert.NotNull(GameObject.Find("Explosion(Clone)"));
        Assert.Null(Object.FindAnyObjectByType<Fireball>());
    }

    [Fact]
    public void Fireball_IsGoneAfterASecondOnAMissAndNeedsMana()
    {
        AimAway();
        Click(Mouse.current.leftButton);
        // On a miss the fireball outlives 0.9 seconds but not 1.1. With only 10 mana, a new click
        // spawns nothing.
        Run(0.9f);
        Assert.NotNull(Object.FindAnyObjectByType<Fireball>());
        Run(0.2f);
        Assert.Null(Object.FindAnyObjectByType<Fireball>());
        _mana.currentMana = 10f;
        Click(Mouse.current.leftButton);
        Assert.Null(Object.FindAnyObjectByType<Fireball>());
    }

    [Fact]
    public void FlyCloud_SticksToTheEnemyAndTicksItsDamage()
    {
        var cam = Camera.main.GetComponent<CinemachineCamera>();
        // Casting with V costs 20 mana, tints the cast light green and briefly widens the camera's
        // field of view, which settles back to 60 within half a second.
        Click(Keyboard.current.vKey);
        Assert.Equal(80f, _mana.currentMana, 0);
        Assert.Equal(new Color(0.4f, 1f, 0.2f), _player.GetComponent<FlyCaster>().castLight.color);
        Assert.True(cam.Lens.FieldOfView > 60f);
        Run(0.5f);
        Assert.Equal(60f, cam.Lens.FieldOfView);
        var cloud = Object.FindAnyObjectByType<FlyCloud>();
        // The cloud parents itself to the enemy it hits and grows. It has dealt 20 damage by 2.5
        // seconds and 50 in total by 6.5 seconds, after which the cloud is gone.
        Assert.Same(_enemy.transform, cloud.transform.parent);
        Run(2f);
        Assert.True(cloud.transform.localScale.x > 1f);
        Assert.Equal(80f, HealthOf(_enemy));
        Run(4f);
        Assert.Equal(50f, HealthOf(_enemy));
        Assert.Null(Object.FindAnyObjectByType<FlyCloud>());
    }

    [Fact]
    public void FlyCloud_IsGoneAfterItsFlightTimeOnAMissAndTurnsTheLightRedWithoutMana()
    {
        AimAway();
        Click(Keyboard.current.vKey);
        // A cloud that misses lasts between 1.9 and 2.1 seconds. With 5 mana the cast fails, the
        // light turns red and no cloud appears.
        Run(1.9f);
        Assert.NotNull(Object.FindAnyObjectByType<FlyCloud>());
        Run(0.2f);
        Assert.Null(Object.FindAnyObjectByType<FlyCloud>());
        _mana.currentMana = 5f;
        Click(Keyboard.current.vKey);
        Assert.Equal(Color.red, _player.GetComponent<FlyCaster>().castLight.color);
        Assert.Null(Object.FindAnyObjectByType<FlyCloud>());
    }

    [Fact]
    public void InfernoBeam_DrainsManaAndBurnsFasterWhileHeld()
    {
        // Children 1 to 10 of the player are the beam segments, and they carry no colliders.
        var segments = Enumerable.Range(0, 10).Select(i => _player.transform.GetChild(i + 1).gameObject).ToArray();
        Assert.All(segments, s => Assert.Null(s.GetComponent<Collider>()));
        Mouse.current.rightButton.Press();
        var losses = new float[4];
        for (var i = 0; i < losses.Length; i++)
        {
            var before = HealthOf(_enemy);
            EngineHost.Step();
            losses[i] = before - HealthOf(_enemy);
        }
        // Damage per step grows while the button stays held, showing that the burn ramps up.
        Assert.True(losses[0] > 0f && losses[1] > losses[0] && losses[3] > losses[2]);
        Assert.True(_mana.currentMana < 100f);
        Assert.All(segments, s => Assert.True(s.activeSelf));
        Assert.True(GameObject.Find("BeamImpactLight"));

        Mouse.current.rightButton.Release();
        EngineHost.Step();
        Assert.All(segments, s => Assert.False(s.activeSelf));
        Mouse.current.rightButton.Press();
        EngineHost.Step();
        // Dropping mana to zero while the button is held shuts off the beam and its impact light.
        _mana.currentMana = 0f;
        EngineHost.Step();
        Assert.All(segments, s => Assert.False(s.activeSelf));
        Assert.Null(GameObject.Find("BeamImpactLight"));

        // Mana is forced to zero on every step so the beam stays off while held. After release and
        // a refill, a fresh press deals 50.45 times 0.02 on its first step, so the earlier hold
        // does not carry into the new burn.
        for (var i = 0; i < 50; i++) { _mana.currentMana = 0f; EngineHost.Step(); }
        Mouse.current.rightButton.Release();
        EngineHost.Step();
        _mana.currentMana = 100f;
        var health = HealthOf(_enemy);
        Mouse.current.rightButton.Press();
        EngineHost.Step();
        Assert.Equal(50.45f * 0.02f, health - HealthOf(_enemy), 3);
    }
}
