/*
 * Three UI contexts; None is declared last, so default(UIContext) is Hud, not None.
 */
namespace _Core.UI.Scripts
{
    public enum UIContext
    {
        Hud,
        Book,
        None
    }
}
