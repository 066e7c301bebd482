// Stands in for the Unity engine, which can't be had here: the frame loop, time, input and
// randomness. Engine is the host's side: it holds the live objects and runs a frame at each call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>
        /// Game time that each frame adds, so runs repeat.
        /// </summary>
        public const float Step = 0.02f;

        public static readonly List<GameObject> objects = new();
        internal static readonly List<GameObject> destroying = new();
        internal static readonly List<Coroutine> coroutines = new();
        private static readonly Dictionary<(Type, string), MethodInfo> methods = new();

        public static int frameCount { get; private set; }

        /// <summary>
        /// Set by Application.Quit; the host ends its loop after the frame.
        /// </summary>
        public static bool quit { get; internal set; }

        /// <summary>
        /// Empties the world for a freshly built scene.
        /// </summary>
        public static void Reset()
        {
            objects.Clear();
            destroying.Clear();
            coroutines.Clear();
            frameCount = 0;
            quit = false;
            Input.EndFrame();
        }

        /// <summary>
        /// One frame: Start for what is new, rigidbodies move, Update, coroutines, LateUpdate,
        /// animation events, then the pending destroys.
        /// </summary>
        public static void Frame()
        {
            Component[] live = Object.FindObjectsOfType<Component>();
            foreach (Component component in live.Where(c => !c.started))
            {
                component.started = true;
                Send(component, "Start");
            }

            foreach (Rigidbody2D body in Object.FindObjectsOfType<Rigidbody2D>())
            {
                body.transform.position += (Vector3)(body.velocity * Time.deltaTime);
            }

            Component[] running = live.Where(c => c.started).ToArray();
            foreach (Component component in running) Send(component, "Update");

            foreach (Coroutine coroutine in coroutines.ToArray())
            {
                if (coroutine.owner == null || Time.time >= coroutine.resume && !coroutine.Step()) coroutines.Remove(coroutine);
            }

            foreach (Component component in running) Send(component, "LateUpdate");
            foreach (Animator animator in Object.FindObjectsOfType<Animator>()) animator.Tick();

            foreach (GameObject gameObject in destroying) Remove(gameObject);
            destroying.Clear();
            Input.EndFrame();
            frameCount++;
        }

        /// <summary>
        /// Sends a message to a component: its class's own method of that name, private included,
        /// else its nearest base class's.
        /// </summary>
        internal static void Send(Component component, string message) => Find(component.GetType(), message)?.Invoke(component, null);

        internal static MethodInfo Find(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out MethodInfo method)) return method;
            for (Type t = type; t != null && method == null; t = t.BaseType)
            {
                method = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, Type.EmptyTypes);
            }
            return methods[(type, name)] = method;
        }

        internal static GameObject Spawn(GameObject original, Transform parent, Vector3? position, Quaternion rotation)
        {
            Dictionary<Object, Object> map = new();
            GameObject copy = CopyTree(original, map);
            foreach ((Object from, Object to) in map)
            {
                if (from is Component) CopyFields(from, to, map);
            }

            copy.transform.parent = parent;
            if (position != null)
            {
                copy.transform.position = position.Value;
                copy.transform.rotation = rotation;
            }

            objects.AddRange(map.Values.OfType<GameObject>());
            foreach (Component component in map.Values.OfType<Component>()) Send(component, "Awake");
            return copy;
        }

        private static GameObject CopyTree(GameObject original, Dictionary<Object, Object> map)
        {
            GameObject copy = new(original.name) { tag = original.tag };
            map[original] = copy;
            map[original.transform] = copy.transform;
            foreach (Component component in original.components.Skip(1))
            {
                map[component] = copy.AddComponent(component.GetType());
            }
            foreach (Transform child in original.transform.children)
            {
                CopyTree(child.gameObject, map).transform.parent = copy.transform;
            }
            return copy;
        }

        /// <summary>
        /// Copies the serialized fields (public or [SerializeField], no delegates); references into
        /// the prefab point at the copy's own parts.
        /// </summary>
        private static void CopyFields(Object from, Object to, Dictionary<Object, Object> map)
        {
            for (Type type = from.GetType(); type != null; type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if ((field.IsPublic || field.IsDefined(typeof(SerializeField))) && !typeof(Delegate).IsAssignableFrom(field.FieldType))
                    {
                        field.SetValue(to, Map(field.GetValue(from), map));
                    }
                }
            }
        }

        private static object Map(object value, Dictionary<Object, Object> map)
        {
            if (value is Object obj && map.TryGetValue(obj, out Object mapped)) return mapped;
            if (value is not IList list || value is Array) return value;

            IList copy = (IList)Activator.CreateInstance(value.GetType());
            foreach (object item in list) copy.Add(Map(item, map));
            return copy;
        }

        private static void Remove(GameObject gameObject)
        {
            gameObject.destroyed = true;
            objects.Remove(gameObject);
            foreach (Transform child in gameObject.transform.children) Remove(child.gameObject);
        }
    }

    public static class Time
    {
        public static float time => Engine.frameCount * Engine.Step;
        public static float deltaTime => Engine.Step;
    }

    public enum KeyCode
    {
        Alpha1,
        Alpha2,
        Alpha3,
        Alpha4,
        Alpha5,
        F,
        Escape,
        Mouse0,
        Mouse1,
    }

    public static class Input
    {
        private static readonly HashSet<KeyCode> pressed = new();
        private static readonly HashSet<KeyCode> released = new();

        /// <summary>
        /// The pointer in screen pixels; the host sets it.
        /// </summary>
        public static Vector3 mousePosition { get; set; }

        /// <summary>
        /// The wheel's turn in the next frame; the host sets it.
        /// </summary>
        public static float scroll { get; set; }

        public static bool GetKeyDown(KeyCode key) => pressed.Contains(key);

        public static bool GetKeyUp(KeyCode key) => released.Contains(key);

        public static float GetAxisRaw(string axisName) => axisName == "Mouse ScrollWheel" ? scroll : 0;

        /// <summary>
        /// The host's call: a key or button goes down or up, seen in the next frame only.
        /// </summary>
        public static void SetKey(KeyCode key, bool down) => (down ? pressed : released).Add(key);

        internal static void EndFrame()
        {
            pressed.Clear();
            released.Clear();
            scroll = 0;
        }
    }

    public static class Application
    {
        public static void Quit() => Engine.quit = true;
    }

    public static class Random
    {
        private static System.Random generator = new(0);

        public static void InitState(int seed) => generator = new System.Random(seed);

        public static int Range(int minInclusive, int maxExclusive) => generator.Next(minInclusive, maxExclusive);

        public static float Range(float minInclusive, float maxInclusive) => minInclusive + (maxInclusive - minInclusive) * (float)(generator.Next() / (double)(int.MaxValue - 1));
    }
}
