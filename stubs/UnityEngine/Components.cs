// Stands in for the Unity engine, which can't be had here: the camera, 2D physics, sprites, the
// animator and audio. There is no renderer or audio device: the host prints what they would show.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// An orthographic camera looking along +z at a screen of pixelWidth by pixelHeight.
    /// </summary>
    public class Camera : Component
    {
        public float orthographicSize = 5;
        public int pixelWidth = 1920;
        public int pixelHeight = 1080;

        public static Camera main => GameObject.FindGameObjectWithTag("MainCamera")?.GetComponent<Camera>();

        private float UnitsPerPixel => orthographicSize * 2 / pixelHeight;

        public Vector3 ScreenToWorldPoint(Vector3 position) => transform.position + new Vector3((position.x - pixelWidth / 2f) * UnitsPerPixel, (position.y - pixelHeight / 2f) * UnitsPerPixel, position.z);

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 offset = position - transform.position;
            return new Vector3(offset.x / UnitsPerPixel + pixelWidth / 2f, offset.y / UnitsPerPixel + pixelHeight / 2f, offset.z);
        }
    }

    public class Collider2D : Component { }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity { get; set; }
    }

    public static class Physics2D
    {
        /// <summary>
        /// The live circle colliders that touch the circle, oldest first.
        /// </summary>
        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius) =>
            Object.FindObjectsOfType<CircleCollider2D>().Where(c => Vector2.Distance(point, c.transform.position) <= radius + c.radius).ToArray();

        public static Collider2D OverlapCircle(Vector2 point, float radius) => OverlapCircleAll(point, radius).FirstOrDefault();

        public static Collider2D OverlapPoint(Vector2 point) => OverlapCircle(point, 0);
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public Color color = Color.white;
        public bool enabled = true;
    }

    /// <summary>
    /// A named blank placeholder: the game has no art here.
    /// </summary>
    public class Sprite : Object { }

    /// <summary>
    /// A named blank placeholder: the game has no sounds here.
    /// </summary>
    public class AudioClip : Object { }

    public class AudioSource : Component
    {
        /// <summary>
        /// There is no audio device: the clip, where and how loud are printed as one line.
        /// </summary>
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume) => Console.WriteLine($"audio {clip.name} at {position} volume {volume:0.00}");
    }

    /// <summary>
    /// Keeps bool parameters; its animation events send a message to the object every interval
    /// while their parameter is true.
    /// </summary>
    public class Animator : Component
    {
        public List<(string parameter, string method, float interval)> events = new();
        private readonly Dictionary<string, bool> parameters = new();
        private float[] elapsed;

        public void SetBool(string name, bool value) => parameters[name] = value;

        public bool GetBool(string name) => parameters.GetValueOrDefault(name);

        internal void Tick()
        {
            elapsed ??= new float[events.Count];
            for (int i = 0; i < events.Count; i++)
            {
                elapsed[i] = GetBool(events[i].parameter) ? elapsed[i] + Time.deltaTime : 0;
                if (elapsed[i] < events[i].interval) continue;

                elapsed[i] -= events[i].interval;
                foreach (Component component in gameObject.components.ToArray()) Engine.Send(component, events[i].method);
            }
        }
    }

    /// <summary>
    /// Editor only: never called here.
    /// </summary>
    public static class Gizmos
    {
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
    }
}
