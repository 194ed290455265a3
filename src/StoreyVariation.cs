/// <summary>
/// Three storey positions declared bottom to top, so their underlying values 0 to 2 rise with
/// height.
/// </summary>
public enum StoreyVariation
{
    Bottom,
    Middle,
    Top
}
