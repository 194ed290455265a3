/*
 * Base asset type for world rules: an area effect and a book upgrade.
 */
using UnityEngine;

namespace WorldRules.Scripts
{
    public abstract class WorldRule : ScriptableObject
    {
        public abstract void ApplyWorldEffect(Vector3 position, float radius);
        public abstract void ApplyBookUpgrade();
    }
}
