/*
 * Checks world props in isolation: a trigger-driven door that tracks how many players are inside,
 * museum pedestals that lay out and label exhibits, and the constant rotation and movement
 * helpers.
 */
using System.Linq;
using _Core.Prefabs.MuseumPedestal.Scripts;
using TMPro;
using UnityEngine;
using Xunit;

public class WorldTests : EngineTest
{
    [Fact]
    public void Door_OpensForTheFirstPlayerInAndClosesWhenTheLastLeaves()
    {
        var door = new GameObject("Door").AddComponent<DoorAnimation>().With("hingeDirection", DoorAnimation.HingeDirection.Right);
        // Built inactive so the trigger's door reference is set before it activates. The 4-unit
        // box at z = 5 spans x -2 to 2 and z 3 to 7, so both players start outside it.
        var trigger = Scenes.Inactive("DoorTrigger");
        trigger.transform.position = new Vector3(0f, 0f, 5f);
        (trigger.AddComponent<BoxCollider>().size, trigger.GetComponent<BoxCollider>().isTrigger) = (new Vector3(4f, 4f, 4f), true);
        trigger.AddComponent<DoorOpenCloseTrigger>().With("door", door);
        trigger.SetActive(true);
        var players = new[] { Scenes.Player(), Scenes.Player(new Vector3(10f, 0f, 0f)) };
        Run(0.5f);
        Assert.Equal(0f, door.transform.localEulerAngles.y, 3);

        players[0].transform.position = new Vector3(0f, 0f, 5f);
        Run(0.26f);
        // A right hinge swings the door from 0 down to 270 degrees, passing through 300 to 330
        // about a quarter second in.
        Assert.InRange(door.transform.localEulerAngles.y, 300f, 330f);
        Run(0.3f);
        Assert.Equal(270f, door.transform.localEulerAngles.y, 2);
        players[1].transform.position = new Vector3(1f, 0f, 5f);
        EngineHost.Step();
        // The door stays open while the second player remains inside, and it closes back to 0 only
        // when the last player leaves.
        players[0].transform.position = Vector3.zero;
        Run(0.6f);
        Assert.True(door.IsOpen);
        players[1].transform.position = Vector3.zero;
        Run(0.6f);
        Assert.False(door.IsOpen);
        Assert.Equal(0f, door.transform.localEulerAngles.y, 2);
    }

    [Fact]
    public void Museum_SetsOutOneRestingExhibitPerPedestalInARow()
    {
        var manager = Scenes.Museum();
        EngineHost.Step();
        var displays = manager.GetComponentsInChildren<MuseumDisplay>();
        // Pedestals are laid out 0.5 apart along x. Each exhibit rests with its bottom at y = 1
        // and is labelled with its name.
        Assert.Equal(new[] { 0f, 0.5f }, displays.Select(d => d.transform.localPosition.x));
        foreach (var (display, name) in displays.Zip(new[] { "Crown", "Vase" }))
        {
            Assert.Equal(name + "(Clone)", display.Item.name);
            Assert.Equal(1f, display.Item.GetComponent<Renderer>().bounds.min.y, 3);
            Assert.Equal(name, display.GetComponentInChildren<TextMeshPro>().text);
        }
        var crown = displays[0].Item;
        // Assigning a new item destroys the old one and relabels the display.
        displays[0].Item = Scenes.Exhibit("Goblet", 1f);
        EngineHost.Step();
        Assert.False(crown);
        Assert.Equal("Goblet", displays[0].GetComponentInChildren<TextMeshPro>().text);

        var spinner = new GameObject("Spinner");
        spinner.AddComponent<ConstantRotation>().With("speed", new Vector3(0f, 90f, 0f));
        spinner.AddComponent<ConstantSpeed>().With("speed", Vector3.right).With("space", Space.World);
        // In 0.5 seconds, 90 degrees per second gives 45 degrees, and one unit per second along
        // world x gives 0.5.
        Run(0.5f);
        Assert.Equal(45f, spinner.transform.localEulerAngles.y, 1);
        Assert.Equal(0.5f, spinner.transform.position.x, 2);
    }
}
