/*
 * Walks the player into collectables and into a wave spawner, and drives the inventory HUD's drag
 * and drop with hand-made pointer events. WalkForward holds the Move action forward for a set time
 * and then releases it. The distance walked therefore decides which pickups happen and when waves
 * begin.
 */
using System.Linq;
using Enemy;
using Enemy.WaveSystem.Scripts;
using Inventory.Scripts.Collect;
using Inventory.Scripts.Inventory;
using UI.Inventory.Scripts;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using Xunit;
using Object = UnityEngine.Object;

public class ItemTests : EngineTest
{
    private static void WalkForward(float seconds)
    {
        InputSystem.actions["Player/Move"].Set(new Vector2(0f, 1f));
        Run(seconds);
        // Resetting to zero keeps later Run calls from moving the player.
        InputSystem.actions["Player/Move"].Set(Vector2.zero);
    }

    [Fact]
    public void Pickup_PutsTheStackIntoTheInventoryAndTheFirstOneIsAnnounced()
    {
        new GameObject("Inventory").AddComponent<InventoryManager>();
        Scenes.Player();
        var ruby = Scenes.Item("Ruby");
        var first = Scenes.Collectable(ruby, 2, new Vector3(0f, 0f, 2f));
        var second = Scenes.Collectable(ruby, 3, new Vector3(0f, 0f, 5f));
        var announced = 0;
        ItemCollector.OnFirstItemPickup += () => announced++;
        // 0.6 s reaches the stack at z 2 but not the one at z 5.
        WalkForward(0.6f);
        Assert.False(first);
        Assert.True(second);
        Assert.Equal(2, InventoryManager.Instance.Items.Single().amount);
        WalkForward(1f);
        Assert.False(second);
        // Both pickups of the same item merge into a single stack of 2 + 3 = 5.
        Assert.Equal((ruby, 5), (InventoryManager.Instance.Items.Single().item, InventoryManager.Instance.Items.Single().amount));
        // The first-pickup event fires once across both pickups.
        Assert.Equal(1, announced);
    }

    [Fact]
    public void Waves_ComeOnTheirIntervalWithGrowingScaledEnemiesUpToTheCap()
    {
        new GameObject("Inventory").AddComponent<InventoryManager>();
        Scenes.Player();
        Scenes.Underworld();
        var waves = WaveManager.Instance;
        waves._waveInterval = 1f;
        // Two intervals of standing still spawn nothing; waves begin only after the player walks.
        Run(2f);
        Assert.Empty(Object.FindObjectsByType<EnemyHealth>(FindObjectsSortMode.None));
        WalkForward(1.2f);
        var officers = Object.FindObjectsByType<MeleeEnemyStats>(FindObjectsSortMode.None);
        Assert.Equal(3, officers.Length);
        Assert.All(officers, o => Assert.Equal(105f, o.health, 3));
        Assert.Equal(1, Played("event:/Waves/Start"));
        Run(1f);
        officers = Object.FindObjectsByType<MeleeEnemyStats>(FindObjectsSortMode.None);
        // One more interval adds five enemies at 110 health to the first three at 105, giving 8.
        Assert.Equal(8, waves.CurrentEnemyCount);
        Assert.Equal(5, officers.Count(o => Mathf.Abs(o.health - 110f) < 0.01f));
        // A killing hit lowers the live count at once.
        officers[0].GetComponent<EnemyHealth>().TakeDamage(500f);
        Assert.Equal(7, waves.CurrentEnemyCount);
        Run(3.5f);
        // After 3.5 s more, the count stops at the cap of 30, and exactly 30 melee enemies exist.
        Assert.Equal(30, waves.CurrentEnemyCount);
        Assert.Equal(30, Object.FindObjectsByType<MeleeEnemyStats>(FindObjectsSortMode.None).Length);
    }

    [Fact]
    public void Inventory_ShowsTheStacksAndADragOutsideThrowsOneAway()
    {
        Scenes.Game();
        GameManager.Instance.SetState(GameState.Playing);
        var inventory = InventoryManager.Instance;
        var ruby = Scenes.Item("Ruby");
        inventory.AddItem(ruby, 2);
        inventory.AddItem(Scenes.Item("Gold"), 1);
        InputSystem.actions["Game/ToggleInventory"].Press();
        var slots = Object.FindAnyObjectByType<InventoryHUD>().GetComponentsInChildren<ItemSlot>();
        // Only two stacks were added, so slot 0 shows the ruby stack with its icon and slot 2
        // stays empty.
        Assert.Equal((ruby, 2, ruby.icon), (slots[0].Item, slots[0].Quantity, slots[0].GetComponent<UnityEngine.UI.Image>().sprite));
        Assert.Null(slots[2].Item);

        var drag = slots[0].GetComponent<DragDropItemSlot>();
        // The pointer hovers over slot 3, so ending this drag counts as a drop on a slot and
        // removes nothing.
        var pointer = new PointerEventData(EventSystem.current) { position = new Vector2(100f, 50f), pointerEnter = slots[3].gameObject };
        drag.OnBeginDrag(pointer);
        drag.OnDrag(pointer);
        Assert.Equal(new Vector3(100f, 50f, 0f), GameObject.Find("DragGhost").transform.localPosition);
        drag.OnEndDrag(pointer);
        Assert.Equal(2, inventory.Items.Count);
        // With nothing hovered, the next drag ends outside the HUD.
        pointer.pointerEnter = null;
        drag.OnBeginDrag(pointer);
        drag.OnEndDrag(pointer);
        // After a step the ghost is gone, the ruby stack is removed, Gold moves up to slot 0, and
        // slot 1 shows no icon.
        EngineHost.Step();
        Assert.Null(GameObject.Find("DragGhost"));
        Assert.Equal("Gold", slots[0].Item.name);
        Assert.Null(slots[1].GetComponent<UnityEngine.UI.Image>().sprite);

        // Dragging from an empty slot creates no ghost.
        slots[1].GetComponent<DragDropItemSlot>().OnBeginDrag(pointer);
        Assert.Null(GameObject.Find("DragGhost"));
    }
}
