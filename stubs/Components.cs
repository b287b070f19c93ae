// Stand-in for the Unity engine, which cannot run here and is not rebuilt: only the members that
// the game's scripts and the start call. This file: 2D physics on circle colliders, and the
// components that only hold what is set (no drawing, no sound device, no particles), UI and TMPro.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider2D : Component
    {
        public bool enabled = true;
        public bool isTrigger;
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
    }

    public class Rigidbody2D : Component
    {
        public Vector2 position => transform.position;

        /// <summary>
        /// Sets the position at once, while Unity moves the body during the next physics step.
        /// </summary>
        public void MovePosition(Vector2 position) => transform.position = position;
    }

    public static class Physics2D
    {
        private static readonly HashSet<(int, int)> ignoredLayers = new HashSet<(int, int)>();
        internal static HashSet<(CircleCollider2D, CircleCollider2D)> touching = new HashSet<(CircleCollider2D, CircleCollider2D)>();

        public static void IgnoreLayerCollision(int layer1, int layer2) => ignoredLayers.Add(LayerPair(layer1, layer2));

        private static (int, int) LayerPair(int layer1, int layer2) => (Math.Min(layer1, layer2), Math.Max(layer1, layer2));

        // Enabled colliders on active objects.
        private static List<CircleCollider2D> Colliders() =>
            UnityEngine.Object.FindObjectsOfType<CircleCollider2D>().Where(c => c.enabled).ToList();

        private static bool Overlaps(CircleCollider2D c, Vector2 center, float radius) =>
            Vector2.Distance(c.transform.position, center) < c.radius + radius;

        // Every collider the segment crosses, nearest first; one the segment starts in comes first.
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance)
        {
            var d = direction.normalized;
            var hits = new List<(float, Collider2D)>();
            foreach (var c in Colliders())
            {
                var m = origin - (Vector2)c.transform.position;
                float b = m.x * d.x + m.y * d.y;
                float outside = m.x * m.x + m.y * m.y - c.radius * c.radius;
                float entry = outside <= 0 ? 0 : -b - Mathf.Sqrt(b * b - outside);
                if (entry >= 0 && entry <= distance)
                    hits.Add((entry, c));
            }
            return hits.OrderBy(h => h.Item1).Select(h => new RaycastHit2D { collider = h.Item2 }).ToArray();
        }

        // Only the zero direction that the callers use: a collider of the mask overlapping the circle.
        public static RaycastHit2D CircleCast(Vector2 origin, float radius, Vector2 direction, float distance, int layerMask) =>
            new RaycastHit2D { collider = Colliders().FirstOrDefault(c => (layerMask & 1 << c.gameObject.layer) != 0 && Overlaps(c, origin, radius)) };

        // After each fixed step: trigger messages to both objects of each pair, with a trigger, that
        // starts or stops overlapping.
        internal static void Step()
        {
            var colliders = Colliders();
            var now = new HashSet<(CircleCollider2D, CircleCollider2D)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    CircleCollider2D a = colliders[i], b = colliders[j];
                    if ((a.isTrigger || b.isTrigger) && !ignoredLayers.Contains(LayerPair(a.gameObject.layer, b.gameObject.layer))
                        && Overlaps(a, b.transform.position, b.radius))
                        now.Add((a, b));
                }
            foreach (var pair in now.Except(touching).ToList())
                Message(pair, "OnTriggerEnter2D");
            foreach (var pair in touching.Except(now).ToList())
                Message(pair, "OnTriggerExit2D");
            touching = now;
        }

        private static void Message((CircleCollider2D a, CircleCollider2D b) pair, string message)
        {
            foreach (var script in pair.a.gameObject.components.OfType<MonoBehaviour>().ToList())
                Engine.Send(script, message, pair.b);
            foreach (var script in pair.b.gameObject.components.OfType<MonoBehaviour>().ToList())
                Engine.Send(script, message, pair.a);
        }
    }

    public class Camera : Component
    {
        public float orthographicSize = 5;

        // Orthographic: the screen's centre is the camera's position; z stays the camera's.
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float unit = 2 * orthographicSize / Screen.height;
            var c = transform.position;
            // Unity takes the result's z from the input z as a distance in front of the camera;
            // this stub ignores the input z.
            return new Vector3(c.x + (position.x - Screen.width / 2f) * unit, c.y + (position.y - Screen.height / 2f) * unit, c.z);
        }
    }

    public class Sprite : Object
    {
    }

    public class Material
    {
        public Color color = Color.white;
    }

    public class SpriteRenderer : Component
    {
        public bool enabled = true;
        public Material material = new Material();
    }

    public class Animator : Component
    {
        public float speed = 1;
        public readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();

        public void SetBool(string name, bool value) => bools[name] = value;
    }

    public class AudioSource : Component
    {
        public float volume = 1;
        public bool mute;
        public bool isPlaying { get; private set; }

        /// <summary>
        /// isPlaying stays true until Stop, while in Unity it turns false once a clip that does not
        /// loop ends.
        /// </summary>
        public void Play() => isPlaying = true;

        /// <summary>
        /// The delay is ignored: the source counts as playing at once.
        /// </summary>
        public void PlayDelayed(float delay) => isPlaying = true;

        public void Stop() => isPlaying = false;
    }

    public class ParticleSystem : Component
    {
        public readonly MainModule main = new MainModule();
        public readonly EmissionModule emission = new EmissionModule();
        public readonly ShapeModule shape = new ShapeModule();
        public readonly TriggerModule trigger = new TriggerModule();
        public readonly ForceOverLifetimeModule forceOverLifetime = new ForceOverLifetimeModule();
        public bool isPlaying { get; private set; }

        /// <summary>
        /// Nothing is emitted in this stub; Play and Stop only set isPlaying.
        /// </summary>
        public void Play() => isPlaying = true;

        public void Stop() => isPlaying = false;

        public struct MinMaxCurve
        {
            public float constant;

            public MinMaxCurve(float constant) => this.constant = constant;

            public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);
        }

        public class MainModule
        {
            public MinMaxCurve startSpeed, startLifetime;
        }

        public class EmissionModule
        {
            public MinMaxCurve rateOverTime;
        }

        public class ShapeModule
        {
            public float radius;
        }

        public class TriggerModule
        {
            public bool enabled;
        }

        public class ForceOverLifetimeModule
        {
            public bool enabled;
            public float xMultiplier, yMultiplier, zMultiplier;
        }
    }
}

namespace UnityEngine.UI
{
    public class Image : Component
    {
        public Sprite sprite;
    }

    public class Button : Component
    {
        public readonly ButtonClickedEvent onClick = new ButtonClickedEvent();
        public readonly Image image = new Image();

        public class ButtonClickedEvent
        {
            private Action listeners;

            public void AddListener(Action call) => listeners += call;

            public void Invoke() => listeners?.Invoke();
        }
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.Component
    {
        public string text;
    }
}
