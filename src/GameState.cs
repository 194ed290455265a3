/// <summary>
/// Top-level game states: main menu, playing, paused and game over.
/// </summary>
public enum GameState
{
    MainMenu,
    Playing,
    Paused,
    GameOver
}
