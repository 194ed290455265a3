/*
 * Builds in code the objects that the game's scenes and prefabs would hold. Serialized fields are
 * filled through With, given a field's name and a value, and public fields are set directly.
 * Register maps each scene name to a builder, so loading a scene runs the matching builders here.
 * Larger objects are made inactive, wired, then activated, so their Awake and OnEnable find their
 * fields filled. Prefabs hang under inactive holders kept across loads, and copies are made from
 * them later. Actions loads the input asset once and caches it in InputSystem.actions, so every
 * controller shares one asset.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Audio;
using Audio.ScriptableObjects;
using _Core.Prefabs.MuseumPedestal.Scripts;
using _Core.UI.Scripts;
using Enemy;
using Enemy.MeleePoliceOfficer.Scripts;
using Enemy.WaveSystem.Scripts;
using FMODUnity;
using Inventory.Scripts.Collect;
using Inventory.Scripts.Data;
using Inventory.Scripts.Inventory;
using Inventory.Scripts.ScriptableObjects;
using Inventory.Scripts.UI;
using Player.Scripts.Health;
using Player.Scripts.PortalLogic;
using Player.Spells;
using TMPro;
using UI.Book.Scripts;
using UI.Inventory.Scripts;
using Unity.Behavior;
using Unity.Cinemachine;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// Builds what the game's scenes and prefabs hold; scenes are engine assets, so these stand in for them.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// The officer's attack mask is built from PlayerLayer, so the player must sit on this layer
    /// for a strike to find it.
    /// </summary>
    public const int PlayerLayer = 6, EnemyBulletLayer = 8;

    /// <summary>
    /// Runs before any member of the class is first used, so the host knows both layer names before
    /// any player or officer is built.
    /// </summary>
    static Scenes()
    {
        EngineHost.Layers[PlayerLayer] = "Player";
        EngineHost.Layers[EnemyBulletLayer] = "EnemyBullet";
    }

    /// <summary>A new object, inactive until it is set up, as a scene is loaded before it wakes.</summary>
    public static GameObject Inactive(string name, Transform parent = null)
    {
        var go = new GameObject(name);
        // Deactivated before parenting, so no component added later wakes until the caller
        // activates the object; with a null parent it stays at the scene root.
        go.SetActive(false);
        go.transform.SetParent(parent, false);
        return go;
    }

    /// <summary>A prefab: kept under an inactive holder, so it gets no messages.</summary>
    public static GameObject Prefab(string name)
    {
        // Each prefab gets its own holder. Only the holder is inactive, so the prefab stays active
        // itself, and copies made from it by Instantiate outside the holder start active.
        var holder = new GameObject("Prefabs");
        holder.SetActive(false);
        // Keeps the prefab alive when another scene is loaded, since officers and spells are
        // copied from prefabs long after they are built.
        Object.DontDestroyOnLoad(holder);
        var prefab = new GameObject(name);
        prefab.transform.SetParent(holder.transform, false);
        return prefab;
    }

    /// <summary>An empty child at a local position, such as a spawn point.</summary>
    public static Transform Child(string name, Transform parent, Vector3 localPosition = default)
    {
        // The parent is set without keeping the world position, so localPosition is relative to
        // the parent: (0, 1, 0) is one unit above it.
        var child = new GameObject(name).transform;
        child.SetParent(parent, false);
        child.localPosition = localPosition;
        return child;
    }

    public static Sound Sound(string path)
    {
        // Only the FMOD event path is filled; the sound's other fields keep their defaults.
        var sound = ScriptableObject.CreateInstance<Sound>();
        sound.fmodEvent = new EventReference { Path = path };
        return sound;
    }

    /// <summary>The project-wide input actions, read from the game's own file.</summary>
    public static InputActionAsset Actions() => InputSystem.actions ??=
        InputActionAsset.FromJson(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "InputSystem_Actions.inputactions")));

    /// <summary>Registers a builder for each scene that GameManager loads.</summary>
    public static void Register()
    {
        // The player is built anew for every scene, while Game runs only for the spawn area, which
        // is the first scene loaded.
        EngineHost.Scenes["SpawnArea"] = () =>
        {
            Game();
            Player();
        };
        EngineHost.Scenes["Underworld_LevelDesign"] = () =>
        {
            Player();
            Underworld();
        };
        EngineHost.Scenes["GFX_Museum"] = () =>
        {
            Player();
            Museum();
        };
    }

    /// <summary>What the first scene holds besides the player: GameManager and the UI, both kept across loads.</summary>
    public static void Game()
    {
        // These two are added to active objects, so they wake at once, before any UI exists.
        new GameObject("GameManager").AddComponent<GameManager>();
        new GameObject("EventSystem").AddComponent<EventSystem>();
        // Loads the shared input asset if nothing has loaded it yet; later calls return the cached
        // asset.
        Actions();
        // The UI stays inactive while its panels are wired, so its managers and panels wake only
        // when it is activated at the end, with every field set.
        var ui = Inactive("UI");
        ui.AddComponent<RectTransform>();
        ui.AddComponent<Canvas>();
        ui.AddComponent<InventoryManager>();
        var manager = ui.AddComponent<UIManager>();

        var hud = Panel<HudPanel>("HUD", ui.transform);
        var inventory = Panel<InventoryHUD>("Inventory", hud.transform);
        // InventoryHUD walks its slots by index, so with four slots a fifth different item is held
        // but not shown.
        var slots = new ItemSlot[4];
        for (var i = 0; i < slots.Length; i++)
        {
            // One Image per slot, shared as the icon by the slot's ItemSlot and its
            // DragDropItemSlot.
            var icon = Panel<Image>("Slot", inventory.transform);
            icon.rectTransform.sizeDelta = new Vector2(64f, 64f);
            slots[i] = icon.gameObject.AddComponent<ItemSlot>().With("icon", icon);
            icon.gameObject.AddComponent<DragDropItemSlot>().With("icon", icon);
        }
        inventory.With("slots", slots);
        var hand = Panel<CollectHand>("CollectHand", hud.transform);
        hand.With("itemNameText", hand.gameObject.AddComponent<TextMeshProUGUI>());
        hud.With("inventory", inventory.gameObject).With("collectHand", hand)
            .With("craftingSpellsText", Panel<RectTransform>("CraftingText", hud.transform).gameObject)
            .With("healthbar", Panel<RectTransform>("HealthBar", hud.transform).gameObject);

        var book = Panel<BookPanel>("Book", ui.transform);
        book.With("abilityPage", Panel<RectTransform>("AbilityPage", book.transform).gameObject)
            .With("settingsPage", Panel<RectTransform>("SettingsPage", book.transform).gameObject);
        var death = Panel<DeathScreen>("DeathScreen", ui.transform);
        death.With("restartButton", Panel<Button>("Restart", death.transform)).With("quitButton", Panel<Button>("Quit", death.transform));
        // Hidden before the UI is activated, so the death screen starts off until something turns
        // it back on.
        death.gameObject.SetActive(false);
        manager.With("hudPanel", hud).With("bookPanel", book).With("deathScreenPanel", death);
        ui.SetActive(true);
    }

    /// <summary>
    /// Makes a UI object that already has a RectTransform. When T is RectTransform, that component
    /// is returned; any other T is added. The object is active itself, but under an inactive parent
    /// it wakes only with that parent.
    /// </summary>
    private static T Panel<T>(string name, Transform parent) where T : Component
    {
        var panel = new GameObject(name, typeof(RectTransform));
        panel.transform.SetParent(parent, false);
        return panel.GetComponent<T>() ?? panel.AddComponent<T>();
    }

    public static Item Item(string name)
    {
        // Each item gets a new empty sprite, so a slot holding it shows a non-null sprite.
        var item = ScriptableObject.CreateInstance<Item>();
        (item.name, item.icon) = (name, new Sprite());
        return item;
    }

    /// <summary>A collectable lying in the world; the player takes it by walking into it.</summary>
    public static ItemCollector Collectable(Item item, int amount, Vector3 position)
    {
        // Built inactive so ItemCollector's stack is set before it wakes. The trigger sphere lets
        // OnTriggerEnter fire when the player walks in.
        var collectable = Inactive(item.name);
        collectable.transform.position = position;
        collectable.AddComponent<SphereCollider>().isTrigger = true;
        collectable.AddComponent<ItemCollector>().With("itemAmount", new ItemAmount { item = item, amount = amount });
        collectable.SetActive(true);
        return collectable.GetComponent<ItemCollector>();
    }

    /// <summary>The underworld's heist: a collectable whose pickup starts the waves of melee officers.</summary>
    public static void Underworld()
    {
        // The ruby lies 5 units along z from the origin, on the player's path when walking
        // forward.
        Collectable(Item("Ruby"), 1, new Vector3(0f, 0f, 5f));
        // Activated only after the spawner list is set, so WaveManager wakes with its spawner in
        // place.
        var waves = Inactive("WaveManager");
        var manager = waves.AddComponent<WaveManager>().With("_waveStartSound", Sound("event:/Waves/Start"));
        var spawner = new GameObject("Spawner").AddComponent<WaveSpawner>().With("_waveManager", manager);
        // Officers are copied in at the spawner, 40 units along z, and must walk up to the player.
        spawner.transform.position = new Vector3(0f, 0f, 40f);
        // The only enemy kind in the list, the melee officer, at a cost of one.
        spawner.easyEnemies.Add(new SpawanableEnemy { prefab = MeleeOfficer(), cost = 1 });
        manager.With("_spawner", new List<WaveSpawner> { spawner });
        waves.SetActive(true);
    }

    /// <summary>The museum: a row of pedestals, one per exhibit.</summary>
    public static MuseumDisplayManager Museum()
    {
        var display = Prefab("Pedestal").AddComponent<MuseumDisplay>();
        // The spawn point sits one unit above the pedestal's pivot and is a child, so each copy of
        // the pedestal carries its own.
        var spawnPoint = Child("SpawnPoint", display.transform, Vector3.up);
        var label = new GameObject("Label").AddComponent<TextMeshPro>();
        label.transform.SetParent(display.transform, false);
        display.With("spawnPoint", spawnPoint).With("tmpName", label);
        // Built inactive so the pedestal prefab and both exhibits are set before the manager
        // wakes.
        var manager = Inactive("Museum").AddComponent<MuseumDisplayManager>().With("displayPrefab", display)
            .With("itemList", new[] { Exhibit("Crown", 1f), Exhibit("Vase", 2f) });
        manager.gameObject.SetActive(true);
        return manager;
    }

    /// <summary>An exhibit whose mesh is a cube of the given size around its pivot.</summary>
    public static GameObject Exhibit(string name, float size)
    {
        var exhibit = Prefab(name);
        // The bounds are centered on the pivot, so a size of 2 spans from -1 to 1 on each axis.
        exhibit.AddComponent<Renderer>().localBounds = new Bounds(Vector3.zero, Vector3.one * size);
        return exhibit;
    }

    /// <summary>The player prefab with its camera, as the overworld and underworld hold it.</summary>
    public static GameObject Player(Vector3 position = default)
    {
        var actions = Actions();
        // Built inactive, so every controller below has its fields set before any of them wakes;
        // it is activated at the end.
        var player = Inactive("Player");
        // The tag is how the play script and ItemCollector find the player; the layer is the one
        // officers strike.
        player.tag = "Player";
        player.layer = PlayerLayer;
        player.transform.position = position;
        var stats = player.AddComponent<PlayerStats>();
        (stats.MaxHealth, stats.HealthRegenRate, stats.MaxMana, stats.ManaRegenRate) = (100f, 2f, 100f, 10f);
        (stats.WalkSpeed, stats.MoveSmoothTime, stats.CrouchHeight, stats.JumpHeight, stats.Gravity) = (5f, 0.1f, 1f, 1.5f, -20f);
        (stats.DashDistance, stats.DashSpeed, stats.DashCooldown) = (5f, 25f, 1f);
        var controller = player.AddComponent<CharacterController>();

        // The camera root sits 1.6 units above the player's pivot, and CrouchingController is
        // handed it as well.
        var cameraRoot = Child("CameraRoot", player.transform, new Vector3(0f, 1.6f, 0f));
        // The MainCamera tag lets Unity's Camera.main find this camera.
        var camera = new GameObject("Main Camera", typeof(Camera), typeof(CinemachineCamera), typeof(CinemachineInputAxisController))
            { tag = "MainCamera" };
        camera.transform.SetParent(cameraRoot, false);
        // Spells start one unit in front of the camera, and the point turns with it as a child.
        var spawnPoint = Child("SpawnPoint", camera.transform, Vector3.forward);

        // The dash controller is made first because the movement controller is handed it.
        var dash = player.AddComponent<DashingController>().With("controller", controller).With("_stats", stats)
            .With("_dashSound", Sound("event:/Player/Dash"));
        player.AddComponent<PlayerControllerMovement>().With("mInputActions", actions).With("mController", controller)
            .With("_stats", stats).With("dashingController", dash).With("_walkSound", Sound("event:/Player/Walk"))
            .With("_landSound", Sound("event:/Player/Land")).With("_jumpSound", Sound("event:/Player/Jump"));
        var crouch = player.AddComponent<CrouchingController>().With("_stats", stats).With("cameraRoot", cameraRoot);
        (crouch.mInputActions, crouch.mController, crouch.playerCamera) = (actions, controller, camera.GetComponent<Camera>());
        player.AddComponent<AudioManager>().With("playerController", controller)
            .With("footstepEvent", new EventReference { Path = "event:/Player/Footstep" });
        // One ManaManager serves the fireball, the fly spell and the beam, so all three draw on
        // one pool.
        var mana = player.AddComponent<ManaManager>().With("_stats", stats);
        player.AddComponent<Health>().With("_stats", stats);

        var caster = player.AddComponent<SpellCaster>();
        (caster.mana, caster.spawnPoint, caster.fireballPrefab, caster.fireballCost) = (mana, spawnPoint, Fireball(), 20f);
        var fly = player.AddComponent<FlyCaster>().With("flySound", Sound("event:/Spells/Fly"));
        (fly.Cam, fly.mana, fly.spawnPoint, fly.castLight, fly.flyPrefab) =
            (camera.GetComponent<CinemachineCamera>(), mana, spawnPoint, Light("FlyLight", camera.transform), Projectile<FlyCloud>("FlyCloud").gameObject);
        var beam = player.AddComponent<InfernoBeamSpell>();
        (beam.mana, beam.spawnPoint, beam.castLight, beam.segmentPrefab) = (mana, spawnPoint, Light("BeamLight", camera.transform), Prefab("InfernoSegment"));
        beam.segmentPrefab.AddComponent<BoxCollider>();
        // Recall starts disabled, so its Update, which sends the player to the overworld when R is
        // pressed, runs only once something enables it.
        player.AddComponent<Recall>().enabled = false;
        player.SetActive(true);
        return player;
    }

    /// <summary>
    /// Each name becomes one animator parameter with only its name set.
    /// </summary>
    private static readonly string[] AnimatorParameters = { "MovementType", "WeaponId", "InAttackRange", "IsDead", "Attack", "Hit" };

    /// <summary>The melee police officer prefab: it walks up to the player and strikes with its baton.</summary>
    public static GameObject MeleeOfficer()
    {
        var officer = Prefab("MeleePoliceOfficer");
        officer.tag = "Enemy";
        // The box is 1 by 2 by 1 and centered one unit up, so it spans from the officer's feet to
        // a height of 2.
        var collider = officer.AddComponent<BoxCollider>();
        (collider.center, collider.size) = (Vector3.up, new Vector3(1f, 2f, 1f));
        var stats = officer.AddComponent<MeleeEnemyStats>();
        (stats.health, stats.attackSpeed, stats.attackDmg, stats.moveSpeed, stats.range) = (100f, 1f, 10f, 3.5f, 2f);
        (stats.batonRaiseTriggerRange, stats.attackTriggerRange) = (4f, 2f);
        // The navigator and behavior agent share the object's NavMeshAgent.
        officer.AddComponent<NavMeshAgent>();
        officer.AddComponent<NavMeshNavigator>();
        var agent = officer.AddComponent<BehaviorGraphAgent>();
        // The agent runs these in turn: search, then attack, then search again.
        agent.Nodes.AddRange(new Unity.Behavior.Action[] { new MeleeSearchAction(), new AttackPlayerAction() });

        var attackPosition = Child("AttackPosition", officer.transform, new Vector3(0f, 1f, 0.5f));
        // The baton gets weapon id 1, because EnemyAnimation puts an empty entry at index 0.
        var animation = EnemyAnimation(officer, attackPosition, Prefab("Baton"));
        var inRange = officer.AddComponent<PlayerIsInMeleeRange>().With("BehaviorAgent", agent).With("_animationBehavior", animation);
        inRange.attackPosition = attackPosition;
        // The mask is 1 << 6 = 64, which selects the player's layer and no other.
        var attack = officer.AddComponent<MeleeAttack>().With("_animationBehavior", animation);
        (attack.attackPos, attack.playerMask) = (attackPosition, 1 << PlayerLayer);
        officer.AddComponent<EnemyHealth>().With("scriptsToDisable", new MonoBehaviour[] { inRange, attack })
            .With("enemyHitSound", Sound("event:/Enemy/Hit")).With("enemyDeathSound", Sound("event:/Enemy/Death"));
        return officer;
    }

    /// <summary>An animator with the controller's parameters, driven by EnemyAnimatorBehaviour, which
    /// holds the weapons by their ids (None, Baton, Pistol, Grenade).</summary>
    public static EnemyAnimatorBehaviour EnemyAnimation(GameObject enemy, Transform weaponParent, params GameObject[] weapons)
    {
        var animator = enemy.AddComponent<Animator>();
        animator.parameters = Array.ConvertAll(AnimatorParameters, n => new AnimatorControllerParameter { name = n });
        // The null first entry makes id 0 mean no weapon, so the weapons passed in take ids 1, 2
        // and so on, in order.
        var database = ScriptableObject.CreateInstance<PrefabDatabase>().With("prefabs", new GameObject[] { null }.Concat(weapons).ToArray());
        return enemy.AddComponent<EnemyAnimatorBehaviour>().With("animator", animator).With("weaponParent", weaponParent)
            .With("weaponDatabase", database);
    }

    /// <summary>A prefab that flies by its rigidbody and hits what its sphere touches.</summary>
    public static T Projectile<T>(string name, float radius = 0.25f) where T : Component
    {
        var prefab = Prefab(name);
        prefab.AddComponent<SphereCollider>().radius = radius;
        // Gravity is off, so the rigidbody does not pull the projectile down.
        prefab.AddComponent<Rigidbody>().useGravity = false;
        return prefab.AddComponent<T>();
    }

    private static Light Light(string name, Transform parent)
    {
        // The light is a child of the given parent at its local origin, so it moves with the
        // camera.
        var light = new GameObject(name, typeof(Light));
        light.transform.SetParent(parent, false);
        return light.GetComponent<Light>();
    }

    private static GameObject Fireball()
    {
        // The fireball is given a hit sound and an explosion prefab, both built here.
        var fireball = Projectile<Fireball>("Fireball").With("_spellHitSound", Sound("event:/Spells/FireballHit"));
        fireball.explosionEffect = Prefab("Explosion");
        return fireball.gameObject;
    }
}
