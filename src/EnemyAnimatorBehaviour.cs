using _Core.Scripts;
using UnityEngine;

/// <summary>
/// Receives signals from the enemy and controls the animator according to its needs
/// </summary>
public class EnemyAnimatorBehaviour : MonoBehaviour, IEnemyAnimation
{
    /// Animator parameter hashes for better performance
    private static readonly int hashMovementType = Animator.StringToHash("MovementType");
    private static readonly int hashWeaponId = Animator.StringToHash("WeaponId");
    private static readonly int hashInAttackRange = Animator.StringToHash("InAttackRange");
    private static readonly int hashIsDead = Animator.StringToHash("IsDead");
    private static readonly int hashAttack = Animator.StringToHash("Attack");
    private static readonly int hashHit = Animator.StringToHash("Hit");

    // --- ENUMS ---

    public enum MovementTypes
    {
        Baton,
        Chubby
    }

    // --- CONFIGURATION ---

    [Header("Components")]
    [SerializeField] private Animator animator;
    [SerializeField] private Transform weaponParent;

    [Header("Data")]
    [SerializeField] private PrefabDatabase weaponDatabase;

    [Header("Entity settings")]
    [SerializeField] private MovementTypes defaultMovementType = MovementTypes.Baton;
    [SerializeField] private IEnemyAnimation.WeaponIds defaultWeaponId = IEnemyAnimation.WeaponIds.Baton;

    // --- STATE ---
    private GameObject spawnedWeapon;
    
    // --- PROPERTIES ---
    private bool GetBool(int hash, bool defaultValue = false) =>
        (animator?.HasParameter(hash) ?? defaultValue) ? animator?.GetBool(hash) ?? defaultValue : false;
    private int GetInteger(int hash, int defaultValue = 0) =>
        animator?.HasParameter(hash) == true ? animator.GetInteger(hash) : defaultValue;

    public bool IsInRange
    {
        get => GetBool(hashInAttackRange);
        set => animator?.SetBool(hashInAttackRange, value);
    }

    public bool IsDead
    {
        get => GetBool(hashIsDead);
        set => animator?.SetBool(hashIsDead, value);
    }

    // --- ENUMS ---

    public MovementTypes MovementType
    {
        get => (MovementTypes)GetInteger(hashMovementType);
        set => animator?.SetInteger(hashMovementType, (int)value);
    }

    public IEnemyAnimation.WeaponIds WeaponId
    {
        get => (IEnemyAnimation.WeaponIds)GetInteger(hashWeaponId);
        set
        {
            // Don't allow setting the same weapon twice
            if (WeaponId == value) return;

            // Set parameter back in the animator
            animator?.SetInteger(hashWeaponId, (int)value);
            SpawnWeapon(value);
        }
    }

    // --- LIFECYCLE ---
    private void Awake()
    {
        if (!animator)
            animator = GetComponent<Animator>() ? GetComponent<Animator>() : GetComponentInChildren<Animator>();
    }

    private void Start()
    {
        MovementType = defaultMovementType;
        WeaponId = defaultWeaponId;
        SpawnWeapon(defaultWeaponId);
    }

    // --- PUBLIC METHODS ---
    public void Attack() => animator?.SetTrigger(hashAttack);

    public void Die() => IsDead = true;

    public void Hit() => animator?.SetTrigger(hashHit);

    // --- PRIVATE METHODS ---
    /// <summary>
    /// Spawns a weapon prefab at the weapon parent
    /// </summary>
    /// <param name="weaponId">The weapon to spawn</param>
    private void SpawnWeapon(IEnemyAnimation.WeaponIds weaponId)
    {
        // Destroy any existing spawned weapon
        if (spawnedWeapon) Destroy(spawnedWeapon);

        // Default must be defined
        if (!weaponDatabase)
        {
            Debug.LogError(message: "Weapon database was not set!", context: this);
            return;
        }
            
        var weaponPrefab = weaponDatabase.Get((int)weaponId);
        if (!weaponPrefab) return;
        var parent = weaponParent;

        // Default parent is self
        if (!parent)
        {
            Debug.LogWarning(message: "No weaponParent was set, using self", context: parent = transform);
        }
        
        // Spawn at the given place
        spawnedWeapon = Instantiate(weaponPrefab, parent.position, parent.rotation, parent);
    }
}
