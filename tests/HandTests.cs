/*
 * Tests the chef's VR hand as RoundScene.MoveHand and the XR input stub drive it: hovering the
 * nearest slice, gripping it onto the grip anchor, throwing it with the controller's velocity, and
 * parking it in landing zones. Each test builds a fresh RoundScene. The checks read the slice's
 * parent, its Rigidbody's kinematic flag and velocity, and the material or enabled flag of the
 * marker Renderer under a slice or zone.
 */
using UnityEngine;
using UnityEngine.XR;
using Xunit;

public class HandTests : EngineTest
{
    private readonly RoundScene scene;
    /// <summary>
    /// Two separate instances, so Assert.Same can tell which one a marker currently shows.
    /// </summary>
    private readonly Material normal = new Material(), hover = new Material();

    public HandTests() => scene = new RoundScene(100f, 100f);

    /// <summary>
    /// The first Renderer in the owner's active hierarchy, taken as the marker whose material or
    /// enabled flag shows hover or parking.
    /// </summary>
    private Renderer Marker(Component owner) => owner.GetComponentInChildren<Renderer>();

    [Fact]
    public void HandFollowsGripsAndThrowsASlice()
    {
        var slice = scene.slices[0];
        var body = slice.GetComponent<Rigidbody>();
        Engine.Set(slice, "_materialNormal", normal);
        Engine.Set(slice, "_materialHovered", hover);
        // The hand is placed 0.1 along x from the slice, and the test expects this near miss to
        // count as a hover.
        var start = slice.transform.position + new Vector3(0.1f, 0, 0);

        RoundScene.MoveHand(start, false);
        Near(start, scene.hand.transform.position);
        Assert.Same(hover, Marker(slice).material);

        RoundScene.MoveHand(start, true);
        // On grip the slice is expected to hang from the grip anchor at the same world point, turn
        // kinematic and drop back to its normal material.
        Assert.Same(scene.hand.gripAnchor, slice.transform.parent);
        Near(start, slice.transform.position);
        Assert.True(body.isKinematic);
        Assert.Same(normal, Marker(slice).material);

        // The device velocity is set before release, and the thrown body is expected to carry
        // exactly (2,0,0). The throw therefore follows the controller's reported velocity, not the
        // jump from the start point to (0,4,3).
        InputDevices.SetFeatureValue(XRNode.RightHand, CommonUsages.deviceVelocity, new Vector3(2, 0, 0));
        RoundScene.MoveHand(new Vector3(0, 4, 3), true);
        Near(new Vector3(0, 4, 3), slice.transform.position);
        RoundScene.MoveHand(new Vector3(0, 4, 3), false);
        Assert.Null(slice.transform.parent);
        Assert.False(body.isKinematic);
        Near(new Vector3(2, 0, 0), body.velocity);
    }

    [Fact]
    public void HandHoversTheNearerSliceAndKeepsStillWhileUntracked()
    {
        // With slices[1] at x 0.3, a hand at x 0.25 is 0.05 from it, so the hover is expected to
        // move there from slices[0].
        scene.slices[1].transform.position = new Vector3(0.3f, 0, 3);
        RoundScene.MoveHand(new Vector3(0.1f, 0, 3), false);
        Assert.Same(scene.slices[0], scene.hand.hoveredObject);
        RoundScene.MoveHand(new Vector3(0.25f, 0, 3), false);
        Assert.Same(scene.slices[1], scene.hand.hoveredObject);

        // One frame is enough for the hand to take the device's 90° yaw.
        InputDevices.SetFeatureValue(XRNode.RightHand, CommonUsages.deviceRotation, Quaternion.Euler(new Vector3(0, 90, 0)));
        Engine.Frame();
        Assert.Equal(90f, scene.hand.transform.eulerAngles.y, 3);

        // Once the hand reports untracked, the new position and the pressed trigger are expected
        // to be ignored: the hand stays at its last tracked point and holds nothing.
        InputDevices.SetFeatureValue(XRNode.RightHand, CommonUsages.isTracked, false);
        InputDevices.SetFeatureValue(XRNode.RightHand, CommonUsages.devicePosition, new Vector3(5, 5, 5));
        InputDevices.SetFeatureValue(XRNode.RightHand, CommonUsages.triggerButton, true);
        Engine.Run(0.1f);
        Near(new Vector3(0.25f, 0, 3), scene.hand.transform.position);
        Assert.Null(scene.hand.heldObject);
    }

    [Fact]
    public void HeldSliceParksInTheNearerFreeZoneAndLeavesIt()
    {
        var slice = scene.slices[0];
        foreach (var zone in new[] { scene.zones[0], scene.zones[1] })
        {
            // Both zones get radius 0.5, so the point `over` lies inside each of them, and the
            // test expects the slice to pick zones[1].
            Engine.Set(zone.GetComponent<Collider>(), "radius", 0.5f);
            Engine.Set(zone, "_materialNormal", normal);
            Engine.Set(zone, "_materialHover", hover);
        }
        var over = new Vector3(0.1f, 0, 0);
        RoundScene.MoveHand(slice.transform.position, false);
        RoundScene.MoveHand(slice.transform.position, true);
        RoundScene.MoveHand(over, true);
        Assert.Same(scene.zones[1], slice.currentLandingZone);
        Assert.Same(hover, Marker(scene.zones[1]).material);
        Assert.NotSame(hover, Marker(scene.zones[0]).material);

        RoundScene.MoveHand(over, false);
        Assert.Same(slice, scene.zones[1].currentParked);
        Assert.Same(scene.zones[1].transform, slice.transform.parent);
        Near(scene.zones[1].transform.position, slice.transform.position);
        // An occupied zone hides its marker.
        Assert.False(Marker(scene.zones[1]).enabled);

        // Gripping the parked slice again frees the zone; currentParked then tests false and the
        // marker shows once more.
        RoundScene.MoveHand(scene.zones[1].transform.position, true);
        Assert.Same(scene.hand.gripAnchor, slice.transform.parent);
        Assert.False(scene.zones[1].currentParked);
        Assert.True(Marker(scene.zones[1]).enabled);
    }

    [Fact]
    public void LooseSliceNeverParksAndResetZoneStartsParked()
    {
        // Placing slices[1] straight on zones[2] without the hand is expected not to park it.
        scene.slices[1].transform.position = scene.zones[2].transform.position;
        // The new zone takes the name of slices[2]. After SendMessage("Reset") and a few frames,
        // the test expects that slice to be parked at the zone's position (5,5,5).
        var zone = Make<ParkingZone>(scene.slices[2].name, null, new Vector3(5, 5, 5));
        Make<Renderer>("Marker", zone.transform);
        zone.gameObject.SendMessage("Reset");

        Engine.Run(0.2f);
        Assert.False(scene.zones[2].currentParked);
        Assert.Null(scene.slices[1].transform.parent);
        Assert.Same(scene.slices[2], zone.currentParked);
        Near(new Vector3(5, 5, 5), scene.slices[2].transform.position);
        Assert.False(Marker(zone).enabled);
    }
}
