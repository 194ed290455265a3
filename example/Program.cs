using System;
using Enemy.WaveSystem.Scripts;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;

// Plays the engine's part: the scenes are built by Scenes.cs, frames are stepped at 50 per second, and the
// player's inputs are pressed through the stand-in. Lines starting with "==" are this script's; the rest
// is the game's own log.
Scenes.Actions();
Scenes.Register();
SceneManager.LoadScene("SpawnArea");

void Play(string step, float seconds)
{
    Console.WriteLine("== " + step);
    EngineHost.Step(0.02f, (int)Math.Round(seconds / 0.02f));
}

void Press(string action)
{
    InputSystem.actions[action].Press();
    InputSystem.actions[action].Release();
}

Transform Player() => GameObject.FindGameObjectWithTag("Player").transform;
var move = InputSystem.actions["Player/Move"];

move.Set(new Vector2(0f, 1f));
Play("Walk forward for a second", 1f);
move.Set(Vector2.zero);
Play($"The player stands at {Player().position}", 0.5f);

Press("Game/ToggleBook");
Play($"Open the spell book: the game is {GameManager.Instance.CurrentState}", 0.5f);
Press("Game/ToggleBook");
Play($"Close the spell book: the game is {GameManager.Instance.CurrentState}", 0.5f);

GameManager.Instance.GoToUnderworld();
Play($"Go to the underworld: {GameManager.Instance.CurrentWorld}", 0.5f);
move.Set(new Vector2(0f, 1f));
Play("Walk to the ruby", 1.5f);
move.Set(Vector2.zero);
Play($"A wave comes: {WaveManager.Instance.CurrentEnemyCount} officers walk up", 5.5f);

Mouse.current.rightButton.Press();
var officers = WaveManager.Instance.CurrentEnemyCount;
Console.WriteLine("== Burn the nearest officer with the inferno beam until it dies");
for (var frame = 0; WaveManager.Instance.CurrentEnemyCount == officers && frame < 250; frame++) EngineHost.Step();
Mouse.current.rightButton.Release();
Play($"The officer is dead: {WaveManager.Instance.CurrentEnemyCount} left", 0.1f);

Keyboard.current.rKey.Press();
Play("Recall with R", 0.1f);
Keyboard.current.rKey.Release();
Console.WriteLine($"== Back in the {GameManager.Instance.CurrentWorld}; the play ends.");
