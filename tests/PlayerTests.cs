/*
 * Each test gets its own player, because xUnit builds a new class instance per test. The tests
 * drive the player through the Player action map by name, step the engine, and check position,
 * controller shape, FMOD events and mana.
 */
using System.Linq;
using FMODUnity;
using UnityEngine;
using UnityEngine.InputSystem;
using Xunit;

public class PlayerTests : EngineTest
{
    private readonly GameObject _player;
    public PlayerTests() => _player = Scenes.Player();
    private InputAction Action(string name) => InputSystem.actions["Player/" + name];

    [Fact]
    public void Walk_FollowsTheCameraOnTheGroundWithFootsteps()
    {
        // Turning the camera root 90° about Y makes forward input move the player along +x, 4 to 5
        // units in one second, with z unchanged.
        Camera.main.transform.parent.localRotation = Quaternion.Euler(0f, 90f, 0f);
        var footsteps = RuntimeManager.Instances.Single(i => i.Path == "event:/Player/Walk");
        Action("Move").Set(new Vector2(0f, 1f));
        Run(1f);
        var position = _player.transform.position;
        Assert.InRange(position.x, 4f, 5f);
        Assert.Equal(0f, position.z, 3);
        Assert.Equal(0f, position.y);
        Assert.True(footsteps.Playing);
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);

        Action("Move").Set(Vector2.zero);
        Run(1f);
        Assert.False(footsteps.Playing);
    }

    [Fact]
    public void Jump_LiftsFromTheGroundOnlyAndLandsWithASound()
    {
        var movement = _player.GetComponent<PlayerControllerMovement>();
        Run(0.1f);
        Action("Jump").Press();
        // Launch speed is sqrt(height × -2 × gravity) with height 1.5 and gravity -20, so sqrt(60)
        // ≈ 7.75.
        Assert.Equal(Mathf.Sqrt(1.5f * -2f * -20f), Get<float>(movement, "_verticalVelocity"), 3);
        var peak = 0f;
        // Twenty steps record the highest point, which must land near the 1.5 jump height.
        for (var i = 0; i < 20; i++)
        {
            EngineHost.Step();
            peak = Mathf.Max(peak, _player.transform.position.y);
        }
        Action("Jump").Release();
        // A second press in mid-air adds no lift, since vertical velocity is already negative.
        Action("Jump").Press();
        Assert.True(Get<float>(movement, "_verticalVelocity") < 0f);
        Assert.InRange(peak, 1.3f, 1.6f);
        Assert.Equal(0, Played("event:/Player/Land"));
        Run(1f);
        // Two presses still give one jump sound and one landing sound, and the player ends back at
        // y 0.
        Assert.Equal(1, Played("event:/Player/Jump"));
        Assert.Equal(1, Played("event:/Player/Land"));
        Assert.Equal(0f, _player.transform.position.y);
    }

    [Fact]
    public void Dash_MovesForwardWhenStillAndAlongTheMoveDirectionAfterItsCooldown()
    {
        Run(1.1f);
        // The press 0.1 s later falls within the dash cooldown, so only one dash runs.
        Action("Dash").Press();
        Run(0.1f);
        Action("Dash").Release();
        Action("Dash").Press();
        Run(0.5f);
        Assert.InRange(_player.transform.position.z, 4.4f, 5f);
        Assert.Equal(1, Played("event:/Player/Dash"));

        Action("Dash").Release();
        Action("Move").Set(new Vector2(1f, 0f));
        Run(1f);
        var start = _player.transform.position;
        Action("Dash").Press();
        Run(0.25f);
        // The range adds 0.1 to 0.3 s of walking at 5 units/s to the 4.4–5 dash; z stays put, so
        // the dash follows the move direction.
        Assert.InRange(_player.transform.position.x - start.x, 4.4f + 5f * 0.1f, 5f + 5f * 0.3f);
        Assert.Equal(start.z, _player.transform.position.z, 3);
        Assert.Equal(2, Played("event:/Player/Dash"));
    }

    [Fact]
    public void Crouch_LowersControllerAndCameraRootWhileHeld()
    {
        var controller = _player.GetComponent<CharacterController>();
        var cameraRoot = Camera.main.transform.parent;
        Action("Crouch").Press();
        Run(1f);
        // A held crouch halves the height from 2 to 1 and lowers the camera root from 1.6 to 1.1;
        // releasing restores both.
        Assert.Equal(1f, controller.height, 2);
        Assert.Equal(1.1f, cameraRoot.localPosition.y, 2);
        Action("Crouch").Release();
        Run(1f);
        Assert.Equal(2f, controller.height, 2);
        Assert.Equal(1.6f, cameraRoot.localPosition.y, 2);
    }

    [Fact]
    public void Footsteps_PlayAtOnceThenEachIntervalOnlyWhileMovingOnTheGround()
    {
        const string footstep = "event:/Player/Footstep";
        Run(1f);
        Assert.Equal(0, Played(footstep));
        Action("Move").Set(new Vector2(0f, 1f));
        EngineHost.Step();
        // A footstep plays on the first moving step, then two more within 0.98 s.
        Assert.Equal(1, Played(footstep));
        Run(0.98f);
        Assert.Equal(3, Played(footstep));
        Action("Jump").Press();
        Run(0.6f);
        // The count stays at 3 while the player is airborne.
        Assert.Equal(3, Played(footstep));
    }

    [Fact]
    public void Mana_RegeneratesUpToItsMaximumAndRefusesOverspending()
    {
        var mana = _player.GetComponent<ManaManager>();
        EngineHost.Step();
        Assert.True(mana.TrySpendMana(30f));
        Assert.Equal(70f, mana.currentMana, 3);
        Run(1f);
        // About 10 mana returns per second, and it stops at the 100 maximum instead of reaching
        // 130.
        Assert.Equal(80f, mana.currentMana, 1);
        Run(5f);
        Assert.Equal(100f, mana.currentMana);
        // Overspending returns false and leaves mana unchanged.
        Assert.False(mana.TrySpendMana(150f));
        Assert.Equal(100f, mana.currentMana);
    }
}
