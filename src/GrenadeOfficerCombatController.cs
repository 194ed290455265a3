/*
 * Per-frame combat loop for an enemy carrying both a grenade and a pistol, each paced by its own
 * cooldown timer built from inspector intervals. A ready grenade takes priority and ends the
 * frame. Otherwise the pistol fires at the player only while the field of view reports the player
 * in range, and the animation flags follow both.
 */
using Enemy.Common.Behavior;
using UnityEngine;
using UnityEngine.Serialization;

public class GrenadeOfficerCombatController : MonoBehaviour
{
    [SerializeField] private GrenadeThrow _grenadeThrow;
    [SerializeField] private Gun _gun;
    [SerializeField] private Transform _playerPos;

    private float _shootForce = 30f;

    public float shootInterval;
    public float _grenadeThrowInterval;

    private CooldownTimer _gunTimer;
    private CooldownTimer _grenadeTimer;

    private GameObject _player;

    public Enemy.EnemyFieldOfView _fov;

    [SerializeField] private IEnemyAnimation enemyAnimation;

    void Start()
    {
        enemyAnimation = GetComponentInChildren<IEnemyAnimation>();
        
        _gunTimer = new CooldownTimer(shootInterval);
        _grenadeTimer = new CooldownTimer(_grenadeThrowInterval);
        
        _player = GameObject.FindGameObjectWithTag("Player");
    }

    void Update()
    {
        if (_fov.inRange == false)
        {
            enemyAnimation.IsInRange = false;
        }
        
        
        // The grenade is not gated by the field of view, so it is thrown whenever its timer is
        // ready.
        if (_grenadeTimer.Ready(Time.time))
        {
            enemyAnimation.WeaponId = IEnemyAnimation.WeaponIds.Grenade;
            enemyAnimation.Attack();

            _grenadeThrow.Throw();
            _grenadeTimer.SetLastTime(Time.time);
            // Returning here keeps a grenade throw and a shot from happening in the same frame.
            return;
        }

        if (_gunTimer.Ready(Time.time) && _fov.inRange)
        {
            enemyAnimation.WeaponId = IEnemyAnimation.WeaponIds.Pistol;
            enemyAnimation.IsInRange = true;
            _gun.Shoot(_player.transform, _shootForce);
            _gunTimer.SetLastTime(Time.time);
        }
    }
}
