/*
 * Exercises enemy ranged combat end to end in a running engine. An officer ten units ahead of the
 * player faces it and carries a gun that fires a configured bullet prefab. Each test adds the
 * behaviour it checks (Shoot, the grenade combat controller or GrenadeThrow), advances time, then
 * checks played sounds, player health and which projectiles remain. The constructor builds every
 * shared piece, so each test starts from the same layout. Player regeneration is set to zero so
 * that each health check reflects damage alone.
 */
using System.Collections.Generic;
using System.Linq;
using Enemy;
using Enemy.Common.Behavior;
using Player.Scripts.Health;
using Unity.Behavior;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class ProjectileTests : EngineTest
{
    private readonly GameObject _player;
    private readonly GameObject _officer;
    private readonly RangedEnemyStats _stats;
    private readonly EnemyAnimatorBehaviour _animation;
    private readonly Gun _gun;

    public ProjectileTests()
    {
        _player = Scenes.Player();
        _player.GetComponent<PlayerStats>().HealthRegenRate = 0f;
        // The officer stands at z = 10 and is turned to face -z, so the player at the origin lies
        // straight ahead of it.
        _officer = Enemy<RangedEnemyStats>(new Vector3(0f, 0f, 10f)).gameObject;
        _officer.transform.rotation = Quaternion.LookRotation(-Vector3.forward);
        _stats = _officer.GetComponent<RangedEnemyStats>();
        (_stats.attackDmg, _stats.BulletSpeed) = (10f, 20f);
        _animation = _officer.GetComponent<EnemyAnimatorBehaviour>();

        var fov = _officer.AddComponent<EnemyFieldOfView>().With("BehaviorAgent", _officer.AddComponent<BehaviorGraphAgent>());
        (fov.viewRadius, fov.viewAngle, fov.targetMask, fov.visibleTargets) = (30f, 90f, 1 << Scenes.PlayerLayer, new List<Transform>());
        var bullet = Scenes.Projectile<EnemyBullet>("EnemyBullet", 0.1f).With("hitMask", (LayerMask)(1 << Scenes.PlayerLayer));
        bullet.gameObject.layer = Scenes.EnemyBulletLayer;
        // Kinematic, so gravity and other physics forces do not change the bullet's path.
        bullet.GetComponent<Rigidbody>().isKinematic = true;
        _gun = new GameObject("Gun").AddComponent<Gun>().With("_stats", _stats).With("_animattionBehavior", _animation)
            .With("gunShotSound", Scenes.Sound("event:/Enemy/Shot"));
        _gun.transform.SetParent(_officer.transform, false);
        // Because the officer faces -z, this local offset puts the muzzle at world (0, 1.5, 9),
        // one unit in front of the officer at chest height.
        _gun.transform.localPosition = new Vector3(0f, 1.5f, 1f);
        (_gun.bullet, _gun.shootingPoint) = (bullet, _gun.transform);
    }

    /// <summary>
    /// Reads the private _currentHealth field of the player's Health component through the
    /// reflection helper rather than through a public value.
    /// </summary>
    private float PlayerHealth => Get<float>(_player.GetComponent<Health>(), "_currentHealth");

    private Grenade GrenadePrefab()
    {
        var grenade = Scenes.Projectile<Grenade>("Grenade", 0.1f).With("_blastRadius", 5f).With("_explosionForce", 100f)
            .With("_dmg", 30f).With("_explosionEffect", Scenes.Prefab("Explosion")).With("explosionSound", Scenes.Sound("event:/Enemy/Explosion"));
        // Gravity is on so that a thrown grenade falls and comes to rest on the floor.
        grenade.GetComponent<Rigidbody>().useGravity = true;
        return grenade;
    }

    [Fact]
    public void Shoot_FiresBulletsThatHurtThePlayerOnlyWhileInRange()
    {
        _officer.AddComponent<Shoot>().With("_gun", _gun).With("_fov", _officer.GetComponent<EnemyFieldOfView>())
            .With("_animattionBehavior", _animation);
        // Over 2.1 seconds the officer fires twice, and two hits at attackDmg 10 leave the player
        // at 80.
        Run(2.1f);
        Assert.Equal(2, Played("event:/Enemy/Shot"));
        Assert.Equal(80f, PlayerHealth);
        Assert.True(_officer.GetComponent<Animator>().GetBool(Animator.StringToHash("Attack")));

        // At z = 30 the player is behind the officer, which looks toward -z. The player is
        // therefore outside the 90 degree viewAngle, even though the 20-unit distance is within
        // viewRadius. No further shot is counted and no bullet is left in flight.
        _player.transform.position = new Vector3(0f, 0f, 30f);
        Run(2f);
        Assert.Equal(2, Played("event:/Enemy/Shot"));
        Assert.Null(Object.FindAnyObjectByType<EnemyBullet>());
    }

    [Fact]
    public void Bullets_AreGoneAfterSixSecondsAndOfficerBulletsHurtWhatTheyHit()
    {
        // A bullet fired straight up never meets the player, so only its lifetime removes it: it
        // is still present at 5.9 seconds and gone by 6.1.
        var stray = Object.Instantiate(_gun.bullet, new Vector3(0f, 5f, 0f), Quaternion.LookRotation(Vector3.up));
        stray.Initialize(_stats);
        Run(5.9f);
        Assert.True(stray);
        Run(0.2f);
        Assert.False(stray);

        var officerBullet = Scenes.Projectile<RangedPoliceOfficerBullet>("OfficerBullet");
        // Spawned one unit up, the officer bullet already overlaps the player, so a single step
        // lands attackDmg 10, leaves 90 and destroys the bullet.
        Object.Instantiate(officerBullet, Vector3.up, Quaternion.identity).Initialize(_stats);
        EngineHost.Step();
        Assert.Equal(90f, PlayerHealth);
        Assert.Null(Object.FindAnyObjectByType<RangedPoliceOfficerBullet>());
    }

    [Fact]
    public void GrenadeOfficer_ThrowsOnItsIntervalAndShootsInBetween()
    {
        var grenadeThrow = _officer.AddComponent<GrenadeThrow>().With("_throwPoint", _gun.transform)
            .With("_grenadePrefab", GrenadePrefab().gameObject).With("_throwForce", 10f);
        var controller = _officer.AddComponent<GrenadeOfficerCombatController>().With("_grenadeThrow", grenadeThrow).With("_gun", _gun);
        (controller.shootInterval, controller._grenadeThrowInterval, controller._fov) = (1f, 5f, _officer.GetComponent<EnemyFieldOfView>());
        // On the first step the controller throws a grenade and shows the grenade weapon. Within
        // 0.3 seconds it switches back to the pistol and fires once, well before the 5-second
        // grenade interval comes round again.
        EngineHost.Step();
        Assert.Equal(IEnemyAnimation.WeaponIds.Grenade, _animation.WeaponId);
        Assert.NotNull(Object.FindAnyObjectByType<Grenade>());
        Run(0.3f);
        Assert.Equal(IEnemyAnimation.WeaponIds.Pistol, _animation.WeaponId);
        Assert.Equal(1, Played("event:/Enemy/Shot"));
    }

    [Fact]
    public void GrenadeThrow_LobsAlongItsMarkedPathAndTheGrenadeBurstsWhereItRestsAfterThreeSeconds()
    {
        var floor = new GameObject("Floor").AddComponent<BoxCollider>();
        (floor.center, floor.size) = (Vector3.up * -0.5f, new Vector3(100f, 1f, 100f));
        var grenadeThrow = new GameObject("Thrower").AddComponent<GrenadeThrow>().With("_grenadePrefab", GrenadePrefab().gameObject)
            .With("_throwForce", 10f).With("_hitMarker", Scenes.Prefab("Marker"));
        grenadeThrow.transform.position = new Vector3(20f, 1f, 0f);
        var hand = Scenes.Child("Hand", grenadeThrow.transform);
        // Pitching the hand -10 degrees about x tilts its forward axis upward, so the throw is a
        // lob.
        hand.localRotation = Quaternion.Euler(-10f, 0f, 0f);
        grenadeThrow.With("_throwPoint", hand);
        _player.transform.position = new Vector3(22f, 0f, 6f);
        // Built inactive so that its Health is wired to farStats before activation runs the
        // component's startup. At (20, 0, 14) it is placed to stay clear of the blast that reaches
        // the player at (22, 0, 6).
        var far = Scenes.Inactive("Far");
        far.AddComponent<BoxCollider>();
        far.transform.position = new Vector3(20f, 0f, 14f);
        var farStats = far.AddComponent<PlayerStats>();
        farStats.MaxHealth = 100f;
        var farHealth = far.AddComponent<Health>().With("_stats", farStats);
        far.SetActive(true);
        var crate = new GameObject("Crate", typeof(BoxCollider), typeof(Rigidbody)).GetComponent<Rigidbody>();
        crate.transform.position = new Vector3(18f, 1f, 6f);
        // Without gravity, the crate moves only if the explosion pushes it.
        crate.useGravity = false;
        EngineHost.Step();
        grenadeThrow.Throw();
        // The second throw is made while the first grenade still exists and must not add another.
        grenadeThrow.Throw();
        var marker = GameObject.Find("Marker(Clone)").transform.position;
        // The hit marker sits just above the floor's top, at y = 0.01.
        Assert.Equal(0.01f, marker.y, 3);
        var grenade = Assert.Single(Object.FindObjectsByType<Grenade>(FindObjectsSortMode.None));
        // Launch velocity is the hand's forward direction times _throwForce 10.
        Assert.Equal(hand.forward * 10f, grenade.GetComponent<Rigidbody>().linearVelocity);

        Run(2.9f);
        // At 2.9 seconds the grenade lies on the floor within half a unit of the marked point, and
        // by 3.1 seconds it has burst.
        Assert.Equal(0f, grenade.transform.position.y);
        Assert.InRange(Vector3.Distance(grenade.transform.position, marker), 0f, 0.5f);
        Run(0.2f);
        Assert.False(grenade);
        Assert.Equal(1, Played("event:/Enemy/Explosion"));
        Assert.NotNull(GameObject.Find("Explosion(Clone)"));
        // The crate at x = 18 is pushed toward -x, away from the blast. The player takes _dmg 30
        // and drops to 70, while the distant object keeps full health.
        Assert.True(crate.linearVelocity.x < 0f);
        Assert.Equal(70f, PlayerHealth);
        Assert.Equal(100f, Get<float>(farHealth, "_currentHealth"));
        // Once the first grenade is gone, throwing again produces exactly one new grenade.
        grenadeThrow.Throw();
        Assert.Single(Object.FindObjectsByType<Grenade>(FindObjectsSortMode.None));
    }
}
