// Stand-in for the engine's host part: the frame loop, lifecycle messages, coroutines, Invoke,
// destroys and a plain physics step. Not the engine; see README.md and ../shared/engine.md.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public bool stopped;
        }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<(Object target, float time)> destroys = new List<(Object, float)>();
        internal static readonly List<(MonoBehaviour owner, string method, float time)> invokes = new List<(MonoBehaviour, string, float)>();
        private static readonly List<Routine> routines = new List<Routine>();
        private static HashSet<(Collider, Collider)> contacts = new HashSet<(Collider, Collider)>();
        private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        internal static bool playing;
        internal static int frame;

        /// <summary>All of the engine's state anew: an empty scene, time 0, nothing pressed.</summary>
        public static void Clear()
        {
            objects.Clear();
            destroys.Clear();
            invokes.Clear();
            routines.Clear();
            contacts.Clear();
            playing = false;
            frame = 0;
            Input.Clear();
            XR.InputDevices.Clear();
            Screen.Clear();
            Application.isEditor = false;
            Application.platform = RuntimePlatform.LinuxPlayer;
        }

        /// <summary>A new object outside the scene, as a prefab asset is.</summary>
        public static GameObject Prefab(string name) => new GameObject(name) { prefab = true };

        /// <summary>Sets a serialized field, private ones included, as a loaded scene does.</summary>
        public static void Set(Object target, string field, object value)
        {
            for (var type = target.GetType(); type != null; type = type.BaseType)
            {
                var info = type.GetField(field, BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (info == null)
                    continue;
                info.SetValue(target, value);
                return;
            }
            throw new MissingFieldException(target.GetType().Name, field);
        }

        public static void Run(float seconds)
        {
            for (var frames = (int)Math.Ceiling(seconds / Time.fixedDeltaTime - 0.001); frames > 0; frames--)
                Frame();
        }

        /// <summary>One frame, one fixed step long.</summary>
        public static void Frame()
        {
            if (!playing)
            {
                playing = true;
                foreach (var gameObject in Scene().Where(g => g.activeInHierarchy).ToList())
                    foreach (var component in gameObject.components.ToList())
                        Wake(component);
            }
            // Runs exactly one FixedUpdate per frame, unlike Unity, which runs zero or more fixed
            // steps per frame depending on the elapsed time.
            Each("FixedUpdate");
            // Every routine resumes here, after FixedUpdate; in Unity a routine that yielded null
            // resumes after Update, and only WaitForFixedUpdate resumes after FixedUpdate.
            foreach (var routine in routines.ToList())
                if (!routine.stopped)
                    Step(routine);
            Physics();
            Each("Update");
            foreach (var invoke in invokes.Where(i => i.time <= Time.time).ToList())
            {
                invokes.Remove(invoke);
                if (invoke.owner)
                    Call(invoke.owner, invoke.method);
            }
            Each("LateUpdate");
            foreach (var destroy in destroys.Where(d => d.time <= Time.time).ToList())
            {
                destroys.Remove(destroy);
                DestroyNow(destroy.target);
            }
            Screen.Apply();
            frame++;
        }

        internal static IEnumerable<GameObject> Scene() => objects.Where(g => g.inScene);

        internal static IEnumerable<T> Active<T>() => Scene().Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<T>().ToList();

        // Start comes once, before a behaviour's first FixedUpdate or Update.
        private static void Each(string message)
        {
            var behaviours = Active<MonoBehaviour>().Where(b => b.enabled && b.awoken).ToList();
            foreach (var behaviour in behaviours)
                if (!behaviour.started && Runs(behaviour))
                {
                    behaviour.started = true;
                    Call(behaviour, "Start");
                }
            foreach (var behaviour in behaviours)
                if (Runs(behaviour) && behaviour.started)
                    Call(behaviour, message);
        }

        private static bool Runs(MonoBehaviour behaviour) => behaviour && behaviour.enabled && behaviour.gameObject.activeInHierarchy;

        internal static void Wake(Component component)
        {
            if (component is not MonoBehaviour behaviour || !behaviour)
                return;
            if (!behaviour.awoken)
            {
                behaviour.awoken = true;
                Call(behaviour, "Awake");
            }
            if (behaviour.enabled && behaviour.gameObject.activeInHierarchy)
                Call(behaviour, "OnEnable");
        }

        internal static void Activate(GameObject gameObject)
        {
            foreach (var component in gameObject.components.ToList())
                Wake(component);
            foreach (var child in gameObject.transform.children.ToList())
                if (child.gameObject.activeSelf)
                    Activate(child.gameObject);
        }

        internal static void Call(Component target, string name, object value = null)
        {
            var type = target.GetType();
            if (!methods.TryGetValue((type, name), out var method))
            {
                // Walks up the base types, so a base's private message is found, and a method
                // hidden with `new` is called once, on the most derived type.
                for (var declaring = type; declaring != null && method == null; declaring = declaring.BaseType)
                    method = declaring.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                        .FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1);
                methods[(type, name)] = method;
            }
            var arguments = method?.GetParameters().Length == 1 ? new[] { value } : null;
            // DoNotWrapExceptions lets an exception from a message leave the frame unfinished,
            // unlike Unity, which logs it and goes on with the other behaviours.
            method?.Invoke(target, BindingFlags.DoNotWrapExceptions, null, arguments, null);
        }

        internal static void Fill(Component component)
        {
            for (var type = component.GetType(); type != typeof(Component); type = type.BaseType)
            {
                foreach (var field in type.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    // Only strings, arrays, UnityEvent and List<T> get a value here, and other
                    // null reference fields stay null; Unity's serializer also gives a null field
                    // of a serializable custom class a new instance.
                    if (field.GetValue(component) != null || !(field.IsPublic || field.IsDefined(typeof(SerializeField))))
                        continue;
                    var fieldType = field.FieldType;
                    if (fieldType == typeof(string))
                        field.SetValue(component, "");
                    else if (fieldType.IsArray)
                        field.SetValue(component, Array.CreateInstance(fieldType.GetElementType(), 0));
                    else if (fieldType == typeof(Events.UnityEvent) || (fieldType.IsGenericType && fieldType.GetGenericTypeDefinition() == typeof(List<>)))
                        field.SetValue(component, Activator.CreateInstance(fieldType));
                }
            }
        }

        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator body)
        {
            var routine = new Routine { owner = owner, body = body };
            routines.Add(routine);
            Step(routine);
        }

        internal static void StopCoroutines(Predicate<Routine> match)
        {
            foreach (var routine in routines.Where(r => match(r)).ToList())
            {
                routine.stopped = true;
                routines.Remove(routine);
            }
        }

        // Runs a routine to its next yield; WaitForFixedUpdate and null both resume next frame.
        private static void Step(Routine routine)
        {
            if (routine.owner && routine.body.MoveNext() && !routine.stopped && routine.owner)
                return;
            routines.Remove(routine);
        }

        private static void DestroyNow(Object target)
        {
            // No OnDisable or OnDestroy is sent here, unlike Unity, which sends OnDestroy to a
            // destroyed behaviour that had awoken.
            if (target is Component component)
            {
                component.gameObject.components.Remove(component);
                component.destroyed = true;
                return;
            }
            if (target is not GameObject gameObject || !gameObject)
                return;
            gameObject.transform.SetParent(null);
            Mark(gameObject);
            StopCoroutines(routine => !routine.owner);
        }

        private static void Mark(GameObject gameObject)
        {
            gameObject.destroyed = true;
            objects.Remove(gameObject);
            foreach (var component in gameObject.components)
                component.destroyed = true;
            foreach (var child in gameObject.transform.children)
                Mark(child.gameObject);
        }

        private static void Physics()
        {
            var step = Time.fixedDeltaTime;
            // Bodies move by their velocity only, with no gravity and no collision response; Unity
            // applies both to a non-kinematic body by default.
            foreach (var body in Active<Rigidbody>().Where(b => !b.isKinematic))
                body.transform.position += body.velocity * step;
            // A joint that holds more weight than its break force breaks and is destroyed.
            foreach (var joint in Active<Joint>().Where(j => j.connectedBody && j.breakForce < j.connectedBody.mass * 9.81f))
                DestroyNow(joint);
            var colliders = Active<Collider>().ToList();
            var touching = new HashSet<(Collider, Collider)>();
            for (var i = 0; i < colliders.Count; i++)
                for (var j = i + 1; j < colliders.Count; j++)
                    if ((colliders[i].isTrigger || colliders[j].isTrigger) && colliders[i].gameObject != colliders[j].gameObject
                        && Vector3.Distance(colliders[i].transform.position, colliders[j].transform.position) < colliders[i].radius + colliders[j].radius)
                        touching.Add((colliders[i], colliders[j]));
            foreach (var pair in touching)
                Touch(pair, contacts.Contains(pair) ? "OnTriggerStay" : "OnTriggerEnter");
            foreach (var pair in contacts.Where(p => !touching.Contains(p)))
                Touch(pair, "OnTriggerExit");
            contacts = touching;
        }

        private static void Touch((Collider a, Collider b) pair, string message)
        {
            if (pair.a && pair.a.gameObject.activeInHierarchy)
                pair.a.gameObject.SendMessage(message, pair.b);
            if (pair.b && pair.b.gameObject.activeInHierarchy)
                pair.b.gameObject.SendMessage(message, pair.a);
        }
    }
}
