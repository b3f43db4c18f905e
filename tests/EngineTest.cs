using UnityEngine;
using Xunit;

// The tests share the engine's static scene, so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts with an empty scene and builds the objects that its scene would hold.
/// </summary>
public abstract class EngineTest
{
    protected EngineTest() => Engine.Clear();

    protected static T Make<T>(string name, Transform parent = null, Vector3 position = default) where T : Component =>
        RoundScene.Make<T>(name, parent, position);

    protected static void Near(Vector3 expected, Vector3 actual) => Assert.True(Vector3.Distance(expected, actual) < 1e-3f, $"{expected} != {actual}");
}
