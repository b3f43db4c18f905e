/*
 * Tests the mice of a round through their PlayerController: camera-relative movement, stealing and
 * dropping a slice through a SpringJoint, losing it to the chef's hand, stunning, the cannon's
 * swing, launch and cooldown, and respawning outside the play area. The constructor sets the
 * GameManager's stun time and cannon cooldown to 1 s and builds two mice at fixed points, so the
 * timings below can be checked against those values. Mice are driven with the Input stub's
 * per-player axis and "Eat_" button names.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class MiceTests : EngineTest
{
    private readonly RoundScene scene;
    private readonly PlayerController[] mice;
    private readonly CakeSlice slice;

    public MiceTests()
    {
        scene = new RoundScene(100f, 100f);
        var manager = Object.FindObjectOfType<GameManager>();
        Engine.Set(manager, "mouseStunTime", 1f);
        Engine.Set(manager, "cannonCooldownTime", 1f);
        mice = new[] { Mouse(1, new Vector3(0, 0, 2)), Mouse(2, new Vector3(3, 0, -3)) };
        slice = scene.slices[0];
    }

    /// <summary>
    /// Builds one mouse: a Rigidbody root with Model and Dizzy children, plus a 0.3-radius trigger
    /// sensor placed 0.6 ahead on z. It also adds an Animator, a 0.3-radius collider and a
    /// PlayerController wired to the sensor, player number and speed 5.
    /// </summary>
    private static PlayerController Mouse(int player, Vector3 position)
    {
        var mouse = Make<Rigidbody>("Mouse" + player, null, position).gameObject;
        Make<Transform>("Model", mouse.transform, position);
        Make<ParticleSystem>("Dizzy", mouse.transform, position);
        var sensor = Make<CakeCollisionSensor>("Sensor", mouse.transform, position + new Vector3(0, 0, 0.6f));
        Engine.Set(sensor.GetComponent<Collider>(), "radius", 0.3f);
        Engine.Set(sensor.GetComponent<Collider>(), "isTrigger", true);
        mouse.AddComponent<Animator>();
        Engine.Set(mouse.AddComponent<Collider>(), "radius", 0.3f);
        var controller = mouse.AddComponent<PlayerController>();
        Engine.Set(controller, "_cakeSensor", sensor);
        Engine.Set(controller, "playerNumber", player);
        Engine.Set(controller, "playerSpeed", 5f);
        return controller;
    }

    /// <summary>
    /// Releases the button, then presses it again before the frame, so each call is meant to
    /// register as a new press even when the last call left it held.
    /// </summary>
    private static void Eat(int player)
    {
        Input.SetButton("Eat_" + player, false);
        Input.SetButton("Eat_" + player, true);
        Engine.Frame();
    }

    /// <summary>
    /// Counts the "Recover" triggers recorded on the mouse's Animator, one per recovery from a
    /// stun.
    /// </summary>
    private int Recovered(int mouse) => mice[mouse].GetComponent<Animator>().triggers.Count(trigger => trigger == "Recover");

    [Fact]
    public void EachMouseMovesByItsOwnAxesTurnedByTheCamera()
    {
        // With the camera yawed 90°, the Vertical_2 axis maps to +x. At speed 5 for 0.2 s, mouse 2
        // is expected to move from (3,0,-3) to (4,0,-3) and to face (1,0,0).
        Object.FindObjectOfType<GameplayCamera>().transform.rotation = Quaternion.Euler(new Vector3(30, 90, 0));
        var body = mice[0].GetComponent<Rigidbody>();
        // Mouse 1 receives no input. The test expects its starting velocity of 14 along x to read
        // 10 after 0.2 s, with MovementSpeed on the Animator showing the same 10.
        body.velocity = new Vector3(14, 0, 0);
        Input.SetAxis("Vertical_2", 1);
        Engine.Run(0.2f);

        Near(new Vector3(10, 0, 0), body.velocity);
        Assert.Equal(10f, mice[0].GetComponent<Animator>().floats["MovementSpeed"], 3);
        Near(new Vector3(4, 0, -3), mice[1].transform.position);
        Near(new Vector3(1, 0, 0), mice[1].transform.forward);
    }

    [Fact]
    public void MouseStealsFollowsDropsAndLoosensASlice()
    {
        var coop = Make<Renderer>("Coop", slice.transform);
        Material normal = new Material(), hover = new Material();
        Engine.Set(slice, "_coopRenderer", coop);
        Engine.Set(slice, "_materialCoopNormal", normal);
        Engine.Set(slice, "_materialCoopHover", hover);
        var body = slice.GetComponent<Rigidbody>();
        Engine.Run(0.1f);
        // The slice starts within reach of mouse 1's sensor, so after a few frames its coop
        // renderer shows the hover material.
        Assert.Same(hover, coop.material);

        Eat(1);
        Assert.Same(body, mice[0].GetComponent<SpringJoint>().connectedBody);
        Assert.Same(mice[0], slice.currentMouse);
        Input.SetAxis("Horizontal_1", 1);
        Engine.Run(0.2f);
        Input.SetAxis("Horizontal_1", 0);
        Assert.True(slice.transform.position.x > 0.2f);

        // The second Eat drops the slice. The joint is removed through the deferred Destroy, so
        // only the following Frame shows it gone.
        Eat(1);
        Engine.Frame();
        Assert.False(mice[0].GetComponent<SpringJoint>());

        // Moving the slice out of reach returns the coop renderer to its normal material.
        slice.transform.position = new Vector3(0, 5, 0);
        Engine.Frame();
        Assert.Same(normal, coop.material);
        slice.transform.position = mice[0].GetComponentInChildren<CakeCollisionSensor>().transform.position;
        Engine.Run(0.1f);
        Eat(1);
        var joint = mice[0].GetComponent<SpringJoint>();
        // The grip survives four LoosenGrip calls and breaks on the fifth, again showing only
        // after a frame.
        for (var i = 0; i < 4; i++)
            mice[0].LoosenGrip(body);
        Engine.Frame();
        Assert.True(joint);
        mice[0].LoosenGrip(body);
        Engine.Frame();
        Assert.False(joint);
    }

    [Fact]
    public void ChefTakesASliceBackAndAHeldSliceCannotBeStolen()
    {
        Engine.Run(0.1f);
        Eat(1);
        // The chef's grip takes the slice away from the mouse: the joint is removed and
        // currentMouse is cleared.
        RoundScene.MoveHand(slice.transform.position, true);
        Assert.Same(scene.hand.gripAnchor, slice.transform.parent);
        Assert.False(mice[0].GetComponent<SpringJoint>());
        Assert.Null(slice.currentMouse);

        RoundScene.MoveHand(new Vector3(0, 5, 5), true);
        // Holding the slice 1 in front of the mouse still gives no hover and no steal: OnSteal
        // returns false and Eat leaves the hand holding it.
        RoundScene.MoveHand(mice[0].transform.position + new Vector3(0, 0, 1), true);
        Assert.Null(mice[0].GetComponentInChildren<CakeCollisionSensor>().cakeSliceHovered);
        Assert.False(slice.OnSteal(mice[0]));
        Eat(1);
        Assert.False(mice[0].GetComponent<SpringJoint>());
        Assert.Same(scene.hand.gripAnchor, slice.transform.parent);
    }

    [Fact]
    public void StunnedMouseStandsDizzyUntilTheStunTimeHasPassed()
    {
        // The stuns come at 0 s and 0.5 s with a stun time of 1 s, so at 0.9 s the mouse has not
        // moved despite Horizontal_1. By 1.9 s it has moved and has recovered twice, once per
        // stun.
        Engine.Frame();
        var start = mice[0].transform.position;
        Input.SetAxis("Horizontal_1", 1);
        mice[0].StunMouse();
        Assert.True(mice[0].GetComponentInChildren<ParticleSystem>().isPlaying);
        Engine.Run(0.5f);
        mice[0].StunMouse();
        Engine.Run(0.4f);
        Near(start, mice[0].transform.position);
        Engine.Run(1f);
        Assert.True(mice[0].transform.position.x > start.x);
        Assert.Equal(2, Recovered(0));
    }

    [Fact]
    public void CannonSwingsAndLaunchesAMouseThenCoolsDown()
    {
        // Builds a cannon at (-5,0,0) with a barrel, a launch point yawed to +x, a ±20° swing,
        // force 8, smoke particles, one sound and a trigger collider.
        var cannon = Make<Cannon>("Cannon", null, new Vector3(-5, 0, 0));
        Make<ParticleSystem>("Smoke", cannon.transform, cannon.transform.position);
        cannon.gameObject.AddComponent<Animator>();
        var sound = new AudioClip();
        Engine.Set(cannon, "cannonSounds", new[] { sound });
        Engine.Set(cannon.gameObject.AddComponent<Collider>(), "isTrigger", true);
        var barrel = Make<Transform>("Barrel", cannon.transform, cannon.transform.position);
        Engine.Set(cannon, "cannonBody", barrel);
        cannon.cannonPoint = Make<Transform>("Point", barrel, new Vector3(-5, 2, 0));
        cannon.cannonPoint.rotation = Quaternion.Euler(new Vector3(0, 90, 0));
        cannon.minAngle = -20f;
        cannon.maxAngle = 20f;
        cannon.cannonForce = 8f;
        var audio = cannon.gameObject.AddComponent<AudioSource>();

        Engine.Run(1.58f);
        // The expected angles fit a swing of 20·sin(t): about π/2 s gives 20°, and about 3π/2 s
        // gives −20°, which reads back as 340.
        Assert.Equal(20f, barrel.localEulerAngles.x, 0);
        Engine.Run(3.14f);
        Assert.Equal(340f, barrel.localEulerAngles.x, 0);

        mice[0].transform.position = cannon.transform.position;
        Engine.Run(0.1f);
        var triggers = cannon.GetComponent<Animator>().triggers;
        Assert.Equal(new[] { "Shoot" }, triggers);
        // The "Shoot" animation event is sent by hand. The mouse is expected to land on the launch
        // point with velocity 8 along the point's forward, giving (8,0,0), while 30 smoke
        // particles are emitted and the sound plays.
        cannon.gameObject.SendMessage("Shoot");
        var point = cannon.cannonPoint.position;
        Near(point, mice[0].transform.position);
        Near(new Vector3(8, 0, 0), mice[0].GetComponent<Rigidbody>().velocity);
        Assert.Equal(30, cannon.GetComponentInChildren<ParticleSystem>().emitted);
        Assert.Equal(new[] { sound }, audio.played);

        // With a 1 s cooldown, mouse 2 entering 0.5 s after the shot adds no trigger. After the
        // cooldown, it must leave and re-enter before a second Shoot is triggered.
        mice[1].transform.position = cannon.transform.position;
        Engine.Run(0.5f);
        Assert.Single(triggers);
        Assert.Equal(1, Recovered(0));
        Engine.Run(0.6f);
        Assert.Equal(2, Recovered(0));
        mice[1].transform.position = new Vector3(-5, 0, 3);
        Engine.Frame();
        mice[1].transform.position = cannon.transform.position;
        Engine.Run(0.1f);
        Assert.Equal(2, triggers.Count);
    }

    [Fact]
    public void MouseOutsideThePlayAreaRespawnsWithParticles()
    {
        // The area's children act as spawn points. A mouse at x 20 is expected to respawn at
        // (1,0,0) or (0,0,1), never at the child named Gap.
        var area = Make<PlayerAreaManager>("Area");
        Make<Transform>("Spawn0", area.transform, new Vector3(1, 0, 0));
        Make<Transform>("Gap", area.transform, new Vector3(50, 0, 0));
        Make<Transform>("Spawn1", area.transform, new Vector3(0, 0, 1));
        var particles = Engine.Prefab("Respawn");
        // The particles live 0.5 s, so the spawned copy still exists at 0.4 s and is destroyed by
        // 0.6 s.
        particles.AddComponent<ParticleSystem>().startLifetime = 0.5f;
        particles.AddComponent<DestroyParticlesOnEnd>();
        area.respawnParticles = particles;
        Engine.Frame();

        mice[0].transform.position = new Vector3(20, 0, 0);
        Engine.Frame();
        var spawned = Object.FindObjectOfType<DestroyParticlesOnEnd>();
        Assert.Contains(mice[0].transform.position, new[] { new Vector3(1, 0, 0), new Vector3(0, 0, 1) });
        Near(mice[0].transform.position, spawned.transform.position);
        Engine.Run(0.4f);
        Assert.True(spawned);
        Engine.Run(0.2f);
        Assert.False(spawned);
    }
}
