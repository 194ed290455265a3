using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Trigger volume that opens/closes a door based on player presence.
/// Supports multiple players - tracks count to handle overlapping triggers.
/// </summary>
[RequireComponent(typeof(Collider))]
public class DoorOpenCloseTrigger : MonoBehaviour
{
    [SerializeField] private DoorAnimation door;

    private readonly HashSet<PlayerControllerMovement> _playersInside = new();

    private void OnTriggerEnter(Collider other)
    {
        var player = other.GetComponentInParent<PlayerControllerMovement>();
        if (player == null) return;
        _playersInside.Add(player);
        door.IsOpen = true;
    }

    private void OnTriggerExit(Collider other)
    {
        var player = other.GetComponentInParent<PlayerControllerMovement>();
        if (player == null) return;
        _playersInside.Remove(player);
        if (_playersInside.Count == 0)
            door.IsOpen = false;
    }

    private void OnDisable()
    {
        _playersInside.Clear();
        door.IsOpen = false;
    }
}
