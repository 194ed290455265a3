using System.Collections.Generic;
using System.Linq;
using _Core.Models.Enemies.PoliceDrone.scripts;
using Models.Enemies.PoliceDrone.scripts;
using UnityEngine;
using Xunit;

public class AnimationTests : EngineTest
{
    private readonly List<(string message, LogType type)> _log = new List<(string, LogType)>();
    public AnimationTests() => Application.logMessageReceived += (message, _, type) => _log.Add((message, type));

    [Fact]
    public void EnemyAnimatorBehaviour_DrivesExistingParametersAndSpawnsWeaponsById()
    {
        var enemy = Scenes.Inactive("Officer");
        var hand = Scenes.Child("Hand", enemy.transform);
        var animation = Scenes.EnemyAnimation(enemy, hand, Scenes.Prefab("Baton"), Scenes.Prefab("Pistol"));
        var animator = enemy.GetComponent<Animator>();
        animator.parameters = animator.parameters.Where(p => p.name != "InAttackRange").ToArray();
        enemy.SetActive(true);
        EngineHost.Step();
        Assert.Equal("Baton(Clone)", Assert.Single(hand.GetComponentsInChildren<Transform>().Skip(1)).name);
        animation.IsInRange = true;
        animation.MovementType = EnemyAnimatorBehaviour.MovementTypes.Chubby;
        Assert.False(animation.IsInRange);
        Assert.Equal(EnemyAnimatorBehaviour.MovementTypes.Chubby, animation.MovementType);

        animation.WeaponId = IEnemyAnimation.WeaponIds.Pistol;
        EngineHost.Step();
        Assert.Equal("Pistol(Clone)", Assert.Single(hand.GetComponentsInChildren<Transform>().Skip(1)).name);
        animation.WeaponId = IEnemyAnimation.WeaponIds.Grenade;
        EngineHost.Step();
        Assert.Equal(0, hand.childCount);
        Assert.Contains(("[PrefabDatabase] No prefab found with id 3.", LogType.Warning), _log);

        animation.Attack();
        animation.Hit();
        animation.Die();
        Assert.True(new[] { "Attack", "Hit", "IsDead" }.All(p => animator.GetBool(Animator.StringToHash(p))));
        new GameObject("Unarmed").AddComponent<EnemyAnimatorBehaviour>();
        EngineHost.Step();
        Assert.Contains(("Weapon database was not set!", LogType.Error), _log);
    }

    [Fact]
    public void PoliceDrone_AimsAtTheCameraRecoilsHarderOnHitAndDies()
    {
        new GameObject("Camera", typeof(Camera)) { tag = "MainCamera" }.transform.position = new Vector3(10f, 11f, 0f);
        float Peak(System.Action<PoliceDroneAnimation> signal, out PoliceDroneAnimation drone)
        {
            drone = new GameObject("Drone").AddComponent<PoliceDroneAnimation>();
            var gunUp = Scenes.Child("GunUp", drone.transform, Vector3.up);
            drone.With("gunUp", gunUp).With("gunLower", Scenes.Child("GunLower", gunUp)).With("recoilPivot", Scenes.Child("Pivot", drone.transform))
                .With("recoilRecoverySpeed", 5f).With("recoilSmoothingSpeed", 10f);
            signal(drone);
            var peak = 0f;
            for (var i = 0; i < 50; i++, EngineHost.Step()) peak = Mathf.Max(peak, drone.transform.GetChild(1).forward.y);
            return peak;
        }

        var attackPeak = Peak(d => d.Attack(), out var drone);
        var gun = drone.transform.GetChild(0).GetChild(0);
        Assert.True(Vector3.Distance(new Vector3(1f, 1f, 0f).normalized, gun.forward) < 0.01f);
        Assert.True(attackPeak > 0.05f);
        Assert.True(Peak(d => d.Hit(), out _) > attackPeak);
        drone.Die();
        Assert.True(drone.IsDead);
        EngineHost.Step();
        Assert.False(drone);
    }

    [Fact]
    public void InertiaAnimation_TiltsWhileMovingAndSpringsBack()
    {
        var body = new GameObject("Drone").AddComponent<InertiaAnimation>().transform;
        EngineHost.Step();
        for (var i = 0; i < 25; i++, EngineHost.Step()) body.position += Vector3.forward * 0.1f;
        Assert.True(Vector3.Angle(body.up, Vector3.up) > 1f);
        Run(5f);
        Assert.True(Vector3.Angle(body.up, Vector3.up) < 0.5f);
    }
}
