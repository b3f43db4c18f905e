// Stand-in for the engine's built-in components, attributes and services (physics bodies,
// renderers, particles, sound, input, time, screen): plain ones that keep what they are given.
// Not the engine; see README.md.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ForceMode { Impulse }

    public class Rigidbody : Component
    {
        public float mass = 1f;
        public Vector3 velocity { get; set; }
        public bool isKinematic { get; set; }
        public Vector3 position => transform.position;

        /// <summary>
        /// Sets the transform at once, unlike Unity, where MovePosition and MoveRotation move the
        /// body during the next physics step.
        /// </summary>
        public void MovePosition(Vector3 position) => transform.position = position;

        public void MoveRotation(Quaternion rotation) => transform.rotation = rotation;

        public void AddForce(Vector3 force, ForceMode mode) => velocity += force / mass;

        public void WakeUp() { }
    }

    /// <summary>A sphere of radius around its transform.</summary>
    public class Collider : Component
    {
        public float radius = 0.5f;
        public bool isTrigger;
    }

    public class Joint : Component
    {
        public Rigidbody connectedBody { get; set; }
        public float breakForce { get; set; } = float.PositiveInfinity;
        public float breakTorque { get; set; } = float.PositiveInfinity;
        public float connectedMassScale { get; set; } = 1f;
        public bool enableCollision { get; set; }
    }

    public class SpringJoint : Joint
    {
        public float spring { get; set; }
    }

    /// <summary>Resumes a coroutine in the next frame.</summary>
    public class WaitForFixedUpdate
    {
    }

    public class Material : Object
    {
    }

    public class Renderer : Component
    {
        public Material material { get; set; }
        public bool enabled { get; set; } = true;
    }

    public class Animator : Behaviour
    {
        public readonly List<string> triggers = new List<string>();
        public readonly Dictionary<string, float> floats = new Dictionary<string, float>();

        public void SetTrigger(string name) => triggers.Add(name);

        public void SetFloat(string name, float value) => floats[name] = value;
    }

    public class ParticleSystem : Component
    {
        public float startLifetime = 5f;
        public int emitted;
        public bool isPlaying { get; private set; }

        public void Play() => isPlaying = true;

        public void Stop() => isPlaying = false;

        public void Emit(int count) => emitted += count;
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public readonly List<AudioClip> played = new List<AudioClip>();

        public void PlayOneShot(AudioClip clip) => played.Add(clip);
    }

    public class CanvasGroup : Component
    {
        public float alpha = 1f;
        public bool interactable = true;
        public bool blocksRaycasts = true;
    }

    public static class Gizmos
    {
        public static Color color { get; set; }

        public static void DrawWireSphere(Vector3 center, float radius) { }

        public static void DrawCube(Vector3 center, Vector3 size) { }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);

        /// <summary>
        /// The context argument is ignored here, unlike Unity, which links the logged message to
        /// that object.
        /// </summary>
        public static void LogFormat(Object context, string format, params object[] args) => Console.WriteLine(format, args);
    }

    public static class Time
    {
        public static float fixedDeltaTime => 0.02f;
        /// <summary>
        /// Each frame here is exactly one 0.02-second fixed step, so time is the frame count times
        /// 0.02: frame 50 reads 1 second. In Unity, time follows the real length of each frame, and
        /// fixedDeltaTime can be changed.
        /// </summary>
        public static float time => Engine.frame * fixedDeltaTime;
    }

    /// <summary>The game pads: axes and buttons as the host sets them.</summary>
    public static class Input
    {
        private static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        private static readonly Dictionary<string, int> buttons = new Dictionary<string, int>();

        internal static void Clear()
        {
            axes.Clear();
            buttons.Clear();
        }

        public static void SetAxis(string name, float value) => axes[name] = value;

        public static void SetButton(string name, bool down)
        {
            if (!down)
                buttons.Remove(name);
            else if (!buttons.ContainsKey(name))
                buttons[name] = Engine.frame;
        }

        /// <summary>
        /// An axis the host never set reads 0 here, unlike Unity, which throws an ArgumentException
        /// for an axis name not set up in its input settings.
        /// </summary>
        public static float GetAxis(string name) => axes.GetValueOrDefault(name);

        public static bool GetButton(string name) => buttons.ContainsKey(name);

        // True only in the first frame after the button went down.
        public static bool GetButtonDown(string name) => buttons.TryGetValue(name, out var frame) && frame == Engine.frame;
    }

    public enum RuntimePlatform { OSXPlayer, WindowsPlayer, LinuxPlayer, WebGLPlayer, Android }

    public static class Application
    {
        /// <summary>
        /// Both are settable here, so the host can imitate other platforms; in Unity they are
        /// read-only.
        /// </summary>
        public static bool isEditor { get; set; }
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;

        /// <summary>
        /// Only prints the address here, unlike Unity, which opens it in the system browser or
        /// viewer.
        /// </summary>
        public static void OpenURL(string url) => Console.WriteLine("OpenURL: " + url);
    }

    public record struct Resolution(int width, int height);

    /// <summary>
    /// A 1920 x 1080 display with a 1280 x 720 window; changes take effect at the end of the frame.
    /// </summary>
    public static class Screen
    {
        private static bool? pendingFullScreen;
        private static (int width, int height, bool fullScreen)? pendingResolution;

        public static int width { get; private set; }
        public static int height { get; private set; }
        public static Resolution currentResolution => new Resolution(1920, 1080);

        private static bool _fullScreen;
        public static bool fullScreen { get => _fullScreen; set => pendingFullScreen = value; }

        public static void SetResolution(int width, int height, bool fullScreen) => pendingResolution = (width, height, fullScreen);

        internal static void Clear()
        {
            (width, height, _fullScreen) = (1280, 720, false);
            pendingFullScreen = null;
            pendingResolution = null;
        }

        internal static void Apply()
        {
            _fullScreen = pendingFullScreen ?? _fullScreen;
            if (pendingResolution is var (newWidth, newHeight, newFullScreen))
                (width, height, _fullScreen) = (newWidth, newHeight, newFullScreen);
            pendingFullScreen = null;
            pendingResolution = null;
        }

        static Screen() => Clear();
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max) { }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public readonly Type type;

        public RequireComponent(Type type) => this.type = type;
    }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text;
        public Color color;
    }

    public class Image : Component
    {
        public Color color;
        public float fillAmount = 1f;
    }

    public class Button : Component
    {
        public bool interactable = true;
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        private readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) => listeners.Add(call);

        public void Invoke()
        {
            foreach (var listener in listeners.ToArray())
                listener();
        }
    }
}

namespace UnityEngine.XR
{
    public enum XRNode { LeftHand, RightHand }

    public struct InputFeatureUsage<T>
    {
        public string name;

        public InputFeatureUsage(string name) => this.name = name;
    }

    public static class CommonUsages
    {
        public static readonly InputFeatureUsage<bool> isTracked = new InputFeatureUsage<bool>("IsTracked");
        public static readonly InputFeatureUsage<bool> triggerButton = new InputFeatureUsage<bool>("TriggerButton");
        public static readonly InputFeatureUsage<Vector3> devicePosition = new InputFeatureUsage<Vector3>("DevicePosition");
        public static readonly InputFeatureUsage<Quaternion> deviceRotation = new InputFeatureUsage<Quaternion>("DeviceRotation");
        public static readonly InputFeatureUsage<Vector3> deviceVelocity = new InputFeatureUsage<Vector3>("DeviceVelocity");
    }

    public struct InputDevice
    {
        private readonly XRNode node;

        internal InputDevice(XRNode node) => this.node = node;

        // Answers what the host set, and false for what it never did.
        public bool TryGetFeatureValue<T>(InputFeatureUsage<T> usage, out T value)
        {
            var found = InputDevices.values.TryGetValue((node, usage.name), out var stored);
            value = found ? (T)stored : default;
            return found;
        }
    }

    /// <summary>The VR controllers, as the host sets them.</summary>
    public static class InputDevices
    {
        internal static readonly Dictionary<(XRNode, string), object> values = new Dictionary<(XRNode, string), object>();

        internal static void Clear() => values.Clear();

        public static InputDevice GetDeviceAtXRNode(XRNode node) => new InputDevice(node);

        public static void SetFeatureValue<T>(XRNode node, InputFeatureUsage<T> usage, T value) => values[(node, usage.name)] = value;
    }
}
