/// <summary>
/// Names standalone prefabs: sliding door, railing start and railing.
/// </summary>
public enum SinglePrefab
{
    SlidingDoor,
    RailingStart,
    Railing
}
