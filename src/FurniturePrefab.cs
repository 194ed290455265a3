/// <summary>
/// Names the furniture prefab kinds: counters, corner counters and floating shelves.
/// </summary>
public enum FurniturePrefab
{
    Counter,
    CornerCounter,
    FloatingShelves,
    FloatingCornerShelves,
}
