// The project's start: does the engine's part of loading a scene (builds the objects that the scene
// would hold and sets their serialized values), then plays one round in the engine stand-in.
using System;
using System.Linq;
using CodingJar;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.XR;

/// <summary>
/// The round's scene: a camera, the GameManager with its three states, a cake with its parking
/// zones, one slice per layer, and the chef's right hand.
/// </summary>
public class RoundScene
{
    public static readonly string[] layers = { "cakeBottom", "cakeMiddle", "cakeTop" };

    public readonly GameObject[] states = new GameObject[3];
    public readonly Timer[] timers = new Timer[2];
    public readonly Text[] timerTexts = new Text[2];
    public readonly Text scoreText;
    public readonly Cake cake;
    public readonly CakeSlice[] slices = new CakeSlice[3];
    public readonly ParkingZone[] zones = new ParkingZone[6];
    public readonly Gripper hand;

    public RoundScene(float preGameTime, float gameTime)
    {
        Make<GameplayCamera>("Camera", null, new Vector3(0, 2, -5));

        var manager = Make<StateMachine>("GameManager", null, Vector3.zero).gameObject.AddComponent<GameManager>();
        Engine.Set(manager, "preGameTime", preGameTime);
        Engine.Set(manager, "gameTime", gameTime);
        Engine.Set(manager, "mouseScore", new int[4]);
        string[] names = { "Scramble", "Rebuild", "Results" };
        for (var i = 0; i < 3; i++)
        {
            var state = i == 0 ? Make<ScrambleState>(names[i], manager.transform, Vector3.zero)
                : i == 1 ? Make<RebuildState>(names[i], manager.transform, Vector3.zero)
                : (StateMachineState)Make<ResultsState>(names[i], manager.transform, Vector3.zero);
            states[i] = state.gameObject;
            states[i].SetActive(false);
            var text = Make<Text>(names[i] + "Text", null, Vector3.zero);
            if (i == 2)
            {
                scoreText = text;
                Engine.Set(state, "ScoreText", text);
                state.onStateStart.AddListener(() => Console.WriteLine("Results: " + scoreText.text));
                continue;
            }
            var timer = timers[i] = state.gameObject.AddComponent<Timer>();
            timerTexts[i] = text;
            Engine.Set(timer, "timerText", text);
            var name = names[i];
            var machine = manager.GetComponent<StateMachine>();
            var next = i + 1;
            state.onStateStart.AddListener(() => Console.WriteLine(name + " starts: " + timer.GetTimerTime()));
            // The scene's event wiring: the timer's end moves to the next state.
            timer.OnTimerEnd.AddListener(() => Console.WriteLine(name + " ends: " + text.text));
            timer.OnTimerEnd.AddListener(() => machine.SetState(states[next]));
        }

        cake = Make<Cake>("Cake", null, Vector3.zero);
        var cakeModel = Make<Transform>("cake", Make<Transform>("MDL_cake_parkingZones", cake.transform, Vector3.zero), Vector3.zero);
        for (var layer = 0; layer < 3; layer++)
        {
            var layerObject = Make<Transform>(layers[layer], cakeModel, Vector3.zero);
            for (var k = 0; k < 2; k++)
            {
                var zone = zones[layer * 2 + k] = Make<ParkingZone>(layers[layer] + "Zone" + k, layerObject, new Vector3(k - 0.5f, layer, 0));
                Make<Renderer>("Marker", zone.transform, zone.transform.position);
                var collider = zone.gameObject.AddComponent<Collider>();
                Engine.Set(collider, "radius", 0.2f);
                Engine.Set(collider, "isTrigger", true);
                zone.gameObject.SendMessage("Reset");
            }

            var slice = slices[layer] = Make<CakeSlice>(layers[layer] + "Slice", null, new Vector3(layer, 0, 3));
            Make<Renderer>("Model", slice.transform, slice.transform.position);
            Engine.Set(slice.gameObject.AddComponent<Collider>(), "radius", 0.2f);
            slice.gameObject.SendMessage("Reset");
        }
        cake.gameObject.SendMessage("Reset");

        var follow = Make<FollowXrNode>("RightHand", null, new Vector3(0, 0, 6));
        Engine.Set(follow, "_xrNode", XRNode.RightHand);
        hand = follow.gameObject.AddComponent<Gripper>();
        Engine.Set(hand, "_xrNode", XRNode.RightHand);
        Engine.Set(hand, "_gripAnchor", Make<Transform>("GripAnchor", hand.transform, hand.transform.position));
        Engine.Set(hand.GetComponent<Collider>(), "radius", 0.2f);
        Engine.Set(hand.GetComponent<Collider>(), "isTrigger", true);
    }

    /// <summary>
    /// Puts an object with that component in the scene, under parent, at a world position.
    /// </summary>
    public static T Make<T>(string name, Transform parent, Vector3 position) where T : Component
    {
        var gameObject = new GameObject(name);
        gameObject.transform.SetParent(parent);
        gameObject.transform.position = position;
        return gameObject.GetComponent<T>() ?? gameObject.AddComponent<T>();
    }

    /// <summary>
    /// Holds the right-hand controller, tracked, at a position with the trigger up or down, for
    /// a few frames.
    /// </summary>
    public static void MoveHand(Vector3 position, bool trigger)
    {
        InputDevices.SetFeatureValue(XRNode.RightHand, CommonUsages.isTracked, true);
        InputDevices.SetFeatureValue(XRNode.RightHand, CommonUsages.devicePosition, position);
        InputDevices.SetFeatureValue(XRNode.RightHand, CommonUsages.deviceRotation, Quaternion.identity);
        InputDevices.SetFeatureValue(XRNode.RightHand, CommonUsages.triggerButton, trigger);
        Engine.Run(0.1f);
    }

    /// <summary>
    /// Grips each slice, carries it over a free zone of its own layer and lets go.
    /// </summary>
    public void ParkSlices()
    {
        foreach (var slice in slices)
        {
            var zone = zones.First(z => !z.currentParked && slice.name.StartsWith(z.transform.parent.name));
            MoveHand(slice.transform.position, false);
            MoveHand(slice.transform.position, true);
            MoveHand(zone.transform.position, true);
            MoveHand(zone.transform.position, false);
            Console.WriteLine("Parked " + slice.name + " in " + zone.currentParked?.transform.parent.name);
        }
    }
}

public static class Program
{
    public static void Main()
    {
        var scene = new RoundScene(2f, 3f);
        while (!scene.states[1].activeSelf)
            Engine.Frame();
        scene.ParkSlices();
        while (!scene.states[2].activeSelf)
            Engine.Frame();
    }
}
