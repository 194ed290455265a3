/*
 * Lays out one MuseumDisplay per prefab in itemList along the manager's x axis when the scene
 * starts.
 */
using UnityEngine;

namespace _Core.Prefabs.MuseumPedestal.Scripts
{
public class MuseumDisplayManager : MonoBehaviour
{
    [SerializeField] private GameObject[] itemList;
    [SerializeField] private MuseumDisplay displayPrefab;

    private void Start()
    {
        UpdateItems();
    }

    public void UpdateItems()
    {
        // Each display stands its predecessor's offset further along the manager's x axis.
        var x = 0f;
        foreach (var item in itemList)
        {
            var display = Instantiate(displayPrefab, transform);
            display.transform.localPosition = new Vector3(x, 0f, 0f);
            display.Item = item;
            // Abs keeps the spacing positive when a computed offset is negative; an offset of -1.5
            // moves the next display 1.5 further along.
            x += Mathf.Abs(display.Offset);
        }
    }
}
}
