/*
 * Makes an enemy fire its Gun at the object tagged Player, at most once every _shootInterval
 * seconds, while EnemyFieldOfView reports the player in range. It also mirrors that range flag
 * onto the animator behaviour. Start must run before Update, because Update uses the timer and
 * player reference that Start sets.
 */
using UnityEngine;

namespace Enemy.Common.Behavior
{ 
    public class Shoot : MonoBehaviour
    {
        [SerializeField] private Gun _gun;
        [SerializeField] private EnemyFieldOfView _fov;
        [SerializeField] private EnemyAnimatorBehaviour _animattionBehavior;
        
        [SerializeField] private float _shootInterval = 1.0f;
        
        
        private readonly float _shootForce = 30f;
        
        CooldownTimer _shootTimer;
        
        private GameObject _player;
        
        
        // Start is called before the first frame update
        private void Start()
        {
            // The interval is read only here, so later changes to _shootInterval have no effect,
            // and the timer's negative-infinity start makes the first shot immediate.
            _shootTimer = new CooldownTimer(_shootInterval);
            _player = GameObject.FindGameObjectWithTag("Player");
        }

        // Update is called once per frame
        private void Update()
        {
            // inRange is refreshed by the field-of-view scan every 0.2 seconds, not every frame.
            if (_fov.inRange)
            {
                _animattionBehavior.IsInRange = true;
                if (_shootTimer.Ready(Time.time))
                {
                    _gun.Shoot(_player.transform, _shootForce);
                    _shootTimer.SetLastTime(Time.time);
                }
            }
            else
            {
                _animattionBehavior.IsInRange = false;
            }
        }
    }
}
