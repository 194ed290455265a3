using System;
using TMPro;
using UnityEngine;
using Object = UnityEngine.Object;

namespace _Core.Prefabs.MuseumPedestal.Scripts
{
public class MuseumDisplay : MonoBehaviour
{
    [SerializeField] private float _offset = 2f;
    [SerializeField] private bool _calculateOffset = true;
    [SerializeField] private Transform spawnPoint;
    [SerializeField] private TextMeshPro tmpName;
    [SerializeField] private bool useBoundingBox = true;
    private GameObject _item;

    /// <summary>
    ///     Lifts the item so that its bounding box rests on its pivot height
    /// </summary>
    private void AdjustPositionToBottom(GameObject instance, Vector3 targetBasePosition)
    {
        var renderers = instance.GetComponentsInChildren<Renderer>();
        if (renderers.Length == 0)
        {
            return; // no mesh → nothing to fit
        }

        // Combine all renderers into one bounding box
        var bounds = renderers[0].bounds;
        for (var i = 1; i < renderers.Length; i++)
        {
            bounds.Encapsulate(renderers[i].bounds);
        }
       

        // Get bottom based on pivot
        var pivotY = instance.transform.position.y;
        var offset = pivotY - bounds.min.y;
        // Lift upward by offset
        instance.transform.position += new Vector3(0, offset, 0);

        if (_calculateOffset)
        {
            _offset = instance.transform.position.x - bounds.max.x;
        }
    }

    public bool CalculateOffset => _calculateOffset;
    public float Offset => _offset;

    public GameObject Item
    {
        get => _item;
        set
        {
            if (_item) Destroy(_item);

            _item = value ? Instantiate(value, spawnPoint.position, spawnPoint.rotation, spawnPoint) : null;
            tmpName.text = value ? value.name : "";

            if (_item && useBoundingBox)
            {
                AdjustPositionToBottom(_item, spawnPoint.position);
            }
        }
    }
}
}
