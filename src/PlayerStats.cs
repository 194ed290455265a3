/*
 * Inspector-set tuning values that the movement, dash, crouch and mana components copy into their
 * own fields when they initialise, so later edits do not reach them.
 */
using UnityEngine;

public class PlayerStats : MonoBehaviour
{
    [Header("Health")]
    public float MaxHealth;
    public float HealthRegenRate;

    [Header("Mana")]
    public float MaxMana;
    public float ManaRegenRate;

    [Header("Movement")]
    public float WalkSpeed;
    public float MoveSmoothTime;
    public float CrouchHeight;
    public float JumpHeight;
    public float Gravity;

    public float DashDistance;
    public float DashSpeed;
    public float DashCooldown;

}
