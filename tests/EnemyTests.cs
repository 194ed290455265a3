using System.Collections.Generic;
using Enemy;
using Enemy.Common;
using Player.Scripts.Health;
using Underworld.ProceduralGeneration;
using Unity.AI.Navigation;
using Unity.Behavior;
using UnityEngine;
using UnityEngine.AI;
using Xunit;
using Action = Unity.Behavior.Action;
using Object = UnityEngine.Object;

public class EnemyTests : EngineTest
{
    private readonly GameObject _player;
    public EnemyTests() => _player = Scenes.Player();

    /// <summary>An officer whose graph is the one given node.</summary>
    private static BehaviorGraphAgent Officer<TStats>(Vector3 position, Action node) where TStats : EnemyStats
    {
        var officer = Scenes.Inactive("Officer");
        officer.transform.position = position;
        var stats = officer.AddComponent<TStats>();
        (stats.moveSpeed, stats.range) = (4f, 12f);
        officer.AddComponent<NavMeshAgent>();
        officer.AddComponent<NavMeshNavigator>();
        var agent = officer.AddComponent<BehaviorGraphAgent>();
        agent.Nodes.Add(node);
        officer.SetActive(true);
        return agent;
    }

    private static T Variable<T>(BehaviorGraphAgent agent, string name) =>
        agent.GetVariable(name, out BlackboardVariable<T> variable) ? variable.Value : default;

    private static Vector3 Destination(BehaviorGraphAgent agent) => agent.GetComponent<NavMeshAgent>().destination;

    [Fact]
    public void EnemyHealth_TakesDamageWithAHitCooldownAndDiesOnce()
    {
        var health = Enemy<EnemyStats>(new Vector3(0f, 0f, 10f));
        var agent = health.gameObject.AddComponent<BehaviorGraphAgent>();
        var script = health.gameObject.AddComponent<PlayerDetector>();
        var deaths = 0;
        health.With("scriptsToDisable", new MonoBehaviour[] { script }).SubscribeToDeath(() => deaths++);
        Run(0.5f);
        health.TakeDamage(30f);
        health.TakeDamage(30f);
        Assert.Equal(40f, HealthOf(health));
        Assert.Equal(1, Played("event:/Enemy/Hit"));
        Run(0.35f);
        health.TakeDamage(30f);
        Assert.Equal(2, Played("event:/Enemy/Hit"));
        health.TakeDamage(50f);
        health.TakeDamage(10f);
        Assert.Equal(1, Played("event:/Enemy/Death"));
        Assert.Equal(1, deaths);
        Assert.True(health.GetComponent<EnemyAnimatorBehaviour>().IsDead);
        Assert.False(script.enabled);
        Assert.False(agent.enabled);
        Run(2.9f);
        Assert.True(health);
        Run(0.2f);
        Assert.False(health);
    }

    [Fact]
    public void FieldOfView_SeesATargetInItsConeAndInSightOnly()
    {
        var eye = Scenes.Inactive("Officer");
        eye.transform.position = new Vector3(0f, 0f, -5f);
        var agent = eye.AddComponent<BehaviorGraphAgent>();
        var fov = eye.AddComponent<EnemyFieldOfView>().With("BehaviorAgent", agent);
        (fov.viewRadius, fov.viewAngle, fov.targetMask, fov.obstacleMask, fov.visibleTargets) = (10f, 90f, 1 << Scenes.PlayerLayer, 1 << 9, new List<Transform>());
        eye.SetActive(true);
        Run(0.25f);
        Assert.True(fov.inRange);
        Assert.True(Variable<bool>(agent, "playerInView"));

        _player.transform.position = new Vector3(4f, 0f, -6f);
        Run(0.2f);
        Assert.False(fov.inRange);

        _player.transform.position = Vector3.zero;
        var wall = new GameObject("Wall") { layer = 9 };
        wall.transform.position = new Vector3(0f, 0f, -2.5f);
        wall.AddComponent<BoxCollider>();
        Run(0.2f);
        Assert.False(fov.inRange);
        Assert.False(Variable<bool>(agent, "playerInView"));
    }

    [Fact]
    public void MeleeOfficer_ClosesInStrikesInReachAndSearchesAgain()
    {
        var officer = Object.Instantiate(Scenes.MeleeOfficer(), new Vector3(0f, 0f, 10f), Quaternion.identity);
        var agent = officer.GetComponent<BehaviorGraphAgent>();
        var health = _player.GetComponent<Health>();
        Run(1f);
        Assert.Equal(new Vector3(0f, 0f, 2f), Destination(agent));
        Assert.False(officer.GetComponent<EnemyAnimatorBehaviour>().IsInRange);
        Run(2f);
        Assert.True(Variable<bool>(agent, "playerIsInRange"));
        Assert.True(officer.GetComponent<EnemyAnimatorBehaviour>().IsInRange);
        Assert.InRange(officer.transform.position.z, 2f, 2.3f);
        Assert.InRange(Get<float>(health, "_currentHealth"), 90f, 95f);
        Run(1f);
        Assert.InRange(Get<float>(health, "_currentHealth"), 80f, 87f);

        _player.transform.position = new Vector3(0f, 0f, -20f);
        Run(3f);
        Assert.False(Variable<bool>(agent, "playerIsInRange"));
        Assert.True(officer.transform.position.z < 0f);
    }

    [Fact]
    public void SearchPlayer_WalksToTheBestFreeFlankPointUntilInView()
    {
        var points = new List<Flankpoint>();
        foreach (var (x, z, value) in new[] { (10f, 0f, 1f), (-10f, 0f, 3f), (0f, 10f, 5f) })
        {
            var point = new GameObject("Flankpoint").AddComponent<Flankpoint>();
            (point.transform.position, point.flankValue) = (new Vector3(x, 0f, z), value);
            points.Add(point);
        }
        points[2].gameObject.AddComponent<BoxCollider>();
        _player.AddComponent<Flankpoints>().flankPositions = points;
        var agent = Officer<RangedEnemyStats>(new Vector3(0f, 0f, -10f), new SearchPlayerAction());
        agent.SetVariableValue("rangedPoliceOfficer", agent.gameObject);
        EngineHost.Step(0.02f, 2);
        Assert.Equal(new Vector3(-10f, 0f, 0f), Destination(agent));
        Assert.Equal(Node.Status.Running, agent.LastStatus);
        agent.SetVariableValue("playerInView", true);
        EngineHost.Step();
        Assert.Equal(Node.Status.Success, agent.LastStatus);
        Assert.False(agent.GetComponent<NavMeshAgent>().hasPath);
    }

    [Fact]
    public void RangedOfficer_StrafesAtAQuarterSpeedAndBacksOffToItsRange()
    {
        var strafer = Officer<RangedEnemyStats>(new Vector3(0f, 0f, -10f), new PoliceOfficerStrafeAction());
        var backer = Officer<RangedEnemyStats>(new Vector3(0f, 0f, 10f), new BackUpAction());
        backer.GetComponent<RangedEnemyStats>().BackUpSpeed = 6f;
        foreach (var agent in new[] { strafer, backer })
        {
            agent.SetVariableValue("playerInView", true);
            agent.SetVariableValue("distanceToPlayer", 10f);
        }
        EngineHost.Step(0.02f, 2);
        Assert.Equal(1f, strafer.GetComponent<NavMeshAgent>().speed);
        Assert.Equal(-10f, Destination(strafer).z, 2);
        Assert.NotEqual(0f, Destination(strafer).x);
        Assert.Equal(6f, backer.GetComponent<NavMeshAgent>().speed);
        Assert.Equal(12f, Destination(backer).z, 1);
        Assert.Equal(Node.Status.Running, strafer.LastStatus);
        Assert.Equal(Node.Status.Running, backer.LastStatus);

        strafer.SetVariableValue("distanceToPlayer", 5f);
        backer.SetVariableValue("distanceToPlayer", 12f);
        EngineHost.Step();
        Assert.Equal(Node.Status.Success, strafer.LastStatus);
        Assert.Equal(Node.Status.Success, backer.LastStatus);
    }

    [Fact]
    public void Swarm_CirclesWhileThePlayerIsInsideAndFollowsItsLeader()
    {
        var follower = Officer<EnemyStats>(new Vector3(0f, 0f, -30f), new FollowSwarmLeaderAction());
        var leader = new GameObject("Leader");
        leader.transform.position = new Vector3(10f, 0f, -30f);
        follower.SetVariableValue("SwarmLeader", leader);
        var detector = Scenes.Inactive("Detector");
        (detector.transform.position, detector.AddComponent<SphereCollider>().isTrigger) = (new Vector3(0f, 0f, 20f), true);
        detector.AddComponent<PlayerDetector>().With("BehaviorAgents", new List<BehaviorGraphAgent> { follower });
        detector.SetActive(true);
        EngineHost.Step(0.02f, 2);
        Assert.Equal(leader.transform.position, Destination(follower));
        Assert.Equal(Node.Status.Running, follower.LastStatus);

        _player.transform.position = new Vector3(0f, 0f, 20f);
        EngineHost.Step();
        Assert.True(Variable<bool>(follower, "ShouldCircleAroundPlayer"));
        Assert.Equal(Node.Status.Success, follower.LastStatus);
        _player.transform.position = Vector3.zero;
        EngineHost.Step();
        Assert.False(Variable<bool>(follower, "ShouldCircleAroundPlayer"));
    }

    [Fact]
    public void Swarm_OrbitsAndStrafesUntilTheirEndAndTheLeaderGoesWithItsLastMember()
    {
        var orbiter = Officer<EnemyStats>(new Vector3(0f, 0f, -20f), new OrbitAction());
        var strafer = Officer<EnemyStats>(new Vector3(20f, 0f, 0f), new StrafeAction());
        orbiter.SetVariableValue("ShouldCircleAroundPlayer", true);
        strafer.SetVariableValue("PlayerInView", true);
        strafer.SetVariableValue("DistanceToPlayer", 20f);
        EngineHost.Step(0.02f, 2);
        Assert.Equal(10f, Destination(orbiter).magnitude, 3);
        Assert.Equal(20f, Destination(strafer).x, 2);
        Assert.NotEqual(0f, Destination(strafer).z);
        Assert.Equal(Node.Status.Running, orbiter.LastStatus);
        Assert.Equal(Node.Status.Running, strafer.LastStatus);
        var strafe = strafer.Nodes[0];
        Assert.Equal(Get<float>(strafe, "_strafeInterval"), Get<float>(Get<object>(strafe, "_strafeTimer"), "_interval"));
        orbiter.SetVariableValue("ShouldCircleAroundPlayer", false);
        strafer.SetVariableValue("ShouldCircleAroundPlayer", true);
        EngineHost.Step();
        Assert.Equal(Node.Status.Success, orbiter.LastStatus);
        Assert.Equal(Node.Status.Success, strafer.LastStatus);

        var members = new[] { Enemy<EnemyStats>(Vector3.zero), Enemy<EnemyStats>(Vector3.zero) };
        var swarmLeader = new GameObject("SwarmLeader").AddComponent<SwarmLeaderHealth>().With("swarmMembers", members);
        EngineHost.Step();
        members[0].TakeDamage(200f);
        EngineHost.Step();
        Assert.True(swarmLeader);
        members[1].TakeDamage(200f);
        EngineHost.Step();
        Assert.False(swarmLeader);
    }

    [Fact]
    public void Ragdoll_MakesTheLimbsPhysicalAndTurnsTheAnimatorAndAgentOff()
    {
        var body = Scenes.Inactive("Body");
        body.AddComponent<Rigidbody>();
        var animator = body.AddComponent<Animator>();
        var agent = body.AddComponent<NavMeshAgent>();
        var limbs = new[] { new GameObject("Arm", typeof(SphereCollider), typeof(Rigidbody)), new GameObject("Leg", typeof(SphereCollider), typeof(Rigidbody)) };
        foreach (var limb in limbs) limb.transform.SetParent(body.transform);
        var ragdoll = body.AddComponent<RagdollEnabler>().With("animator", animator).With("_agent", agent);
        body.SetActive(true);
        Assert.All(limbs, l => Assert.True(l.GetComponent<Rigidbody>().isKinematic && !l.GetComponent<Collider>().enabled));

        ragdoll.EnableRagdoll();
        Assert.All(limbs, l => Assert.True(!l.GetComponent<Rigidbody>().isKinematic && l.GetComponent<Collider>().enabled));
        Assert.False(animator.enabled || agent.enabled);
        Assert.False(body.GetComponent<Rigidbody>().isKinematic);
        ragdoll.DisableRagdoll();
        Assert.All(limbs, l => Assert.True(l.GetComponent<Rigidbody>().isKinematic && !l.GetComponent<Rigidbody>().detectCollisions));
        Assert.True(animator.enabled && agent.enabled);
    }

    [Fact]
    public void NavMeshUpdater_RebuildsOneFrameAfterStart()
    {
        var chunk = new GameObject("Chunk");
        var surface = chunk.AddComponent<NavMeshSurface>();
        chunk.AddComponent<NavMeshUpdater>().With("navMeshSurface", surface);
        EngineHost.Step();
        Assert.Equal(0, surface.UpdateCount);
        Run(0.5f);
        Assert.Equal(1, surface.UpdateCount);
    }
}
