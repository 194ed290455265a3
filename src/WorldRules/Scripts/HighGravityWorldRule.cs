/*
 * World rule asset whose world effect and book upgrade each only write a log message, ignoring the
 * given position and radius.
 */
using UnityEngine;

namespace WorldRules.Scripts
{
    [CreateAssetMenu(menuName = "WorldRules/HighGravity")]
    public class HighGravityWorldRule : WorldRule
    {
        public override void ApplyWorldEffect(Vector3 position, float radius)
        {
            Debug.Log("High Gravity World Effect was applied!");
        }

        public override void ApplyBookUpgrade()
        {
            Debug.Log("High Gravity Book Upgrade was applied!");
        }
    }
}
