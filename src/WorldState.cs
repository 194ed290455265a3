public enum WorldState
{
    None,
    Overworld,   // Mundo TOP
    Underworld   // Mundo BOTTOM
}
