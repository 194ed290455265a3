using UnityEngine;

namespace _Core.Prefabs.MuseumPedestal.Scripts
{
public class MuseumDisplayManager : MonoBehaviour
{
    [SerializeField] private GameObject[] itemList;
    [SerializeField] private MuseumDisplay displayPrefab;

    public void UpdateItems()
    {
    }
}
}
