/*
 * Shares whether the player is near the table; the stored value lets late subscribers catch up
 * before listeners are notified.
 */
using System;

namespace _Core.Scripts
{
public static class GameEvents
{
    public static bool IsPlayerNearTable {get; private set;}
    public static event Action<bool> OnPlayerNearTable;
    
    public static void PlayerNearTable(bool near)
    {
        IsPlayerNearTable = near;
        OnPlayerNearTable?.Invoke(near);
    }
}
}
