using UnityEngine;

/// <summary>
/// Holds different prefabs by id for easy spawn
/// </summary>
[CreateAssetMenu(
    fileName = "New Prefab Database",
    menuName = "Prefab Database")]
public class PrefabDatabase : ScriptableObject
{
    /// <summary>
    /// ID of the prefab will be its index
    /// </summary>
    [SerializeField] private GameObject[] prefabs;

    /// <summary>
    /// Returns a prefab by the given ID
    /// </summary>
    /// <param name="id">The ID of the prefab</param>
    /// <returns>The prefab</returns>
    public GameObject Get(int id)
    {
        if (id < 0 || id >= prefabs.Length)
        {
            Debug.LogWarning($"[PrefabDatabase] No prefab found with id {id}.");
            return null;
        }

        return prefabs[id];
    }
}
