/// <summary>
/// Names the modular piece variations: floor, straight, left, right and column.
/// </summary>
public enum ModularVariation
{
    Floor,
    Straight,
    Left,
    Right,
    Column
}
