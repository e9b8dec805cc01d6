// Plain stand-in for the Unity engine (rendering, sound, animation, physics, UI and scenes): only the members the game's scripts call.
// Nothing is drawn, played or animated; the 2D physics is a real hit test against circle colliders.
using System;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Component
    {
        // Screen and world points are the same here.
        public Vector3 ScreenToWorldPoint(Vector3 position) => position;
    }

    public class Sprite : Object
    {
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class Animator : Component
    {
        public void Play(string stateName, int layer, float normalizedTime)
        {
        }
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Component
    {
        public void Play()
        {
        }

        public static void PlayClipAtPoint(AudioClip clip, Vector3 position)
        {
        }
    }

    public class Canvas : Component
    {
    }

    // A circle collider.
    public class Collider2D : Component
    {
        public float radius = 0.5f;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
    }

    public static class Physics2D
    {
        // The nearest active collider on a layer in the mask that the segment touches; one holding the origin counts.
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            var length = Vector2.Distance(direction, new Vector2(0, 0));
            var d = new Vector2(direction.x / length, direction.y / length);
            var best = new RaycastHit2D();
            var bestEntry = float.MaxValue;
            foreach (var c in Object.FindObjectsOfType<Collider2D>().Where(c => (layerMask & (1 << c.gameObject.layer)) != 0))
            {
                Vector2 center = c.transform.position;
                var along = (center.x - origin.x) * d.x + (center.y - origin.y) * d.y;
                var side = (center.x - origin.x) * d.y - (center.y - origin.y) * d.x;
                var inside = Vector2.Distance(origin, center) <= c.radius;
                var entry = inside ? 0 : along - MathF.Sqrt(MathF.Max(0, c.radius * c.radius - side * side));
                if ((inside || (MathF.Abs(side) <= c.radius && along >= 0 && entry <= distance)) && entry < bestEntry)
                {
                    best.collider = c;
                    bestEntry = entry;
                }
            }
            return best;
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text = "";
    }

    public class Slider : Component
    {
        private float current;
        public float maxValue = 1;

        public float value
        {
            get => current;
            set => current = Math.Clamp(value, 0, maxValue);
        }
    }

    public class Button : Component
    {
        public bool interactable = true;
        public Action onClick;
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // Loaded at the end of the frame.
        public static void LoadScene(string sceneName) => Host.pendingScene = sceneName;
    }
}
