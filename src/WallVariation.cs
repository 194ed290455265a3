/// <summary>
/// Five wall-piece kinds, including a flat roof, numbered 0 to 4 by declaration order.
/// </summary>
public enum WallVariation
{
    Wall,
    Window,
    Door,
    InteriorWall,
    FlatRoof
}
