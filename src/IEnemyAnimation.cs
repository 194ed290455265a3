/// <summary>
/// Contract for enemy animation: range and death flags, current weapon id, and attack, die and hit
/// triggers.
/// </summary>
public interface IEnemyAnimation
{
    public bool IsInRange { get; set; }
    public bool IsDead { get; set; }
    
    public enum WeaponIds
    {
        None,
        Baton,
        Pistol,
        Grenade,
    }

    public WeaponIds WeaponId { get; set; }

    void Attack();
    void Die();
    void Hit();
}
