// Stands in for the Unity engine, which can't run here: objects and components, renderers and
// materials, and textures that hold their pixels in memory instead of on a GPU.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;
    }

    public class Component : Object
    {
        internal Component Copy() => (Component)MemberwiseClone();
    }

    public class MonoBehaviour : Component
    {
    }

    public class GameObject : Object
    {
        private readonly List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T();
            components.Add(component);
            // The engine calls Awake as soon as the component is added.
            typeof(T).GetMethod("Awake", BindingFlags.Instance | BindingFlags.NonPublic)?.Invoke(component, null);
            return component;
        }

        /// <summary>
        /// Throws when no component matches, where Unity returns null.
        /// </summary>
        public T GetComponent<T>() => components.OfType<T>().First();

        /// <summary>
        /// Only this object's own components are searched; Unity also searches child objects.
        /// </summary>
        public T[] GetComponentsInChildren<T>(bool includeInactive) => components.OfType<T>().ToArray();

        // Components are copied shallowly, so the copy's renderers share the original's materials.
        internal GameObject Instantiate(string name)
        {
            var copy = new GameObject(name);
            copy.components.AddRange(components.Select(c => c.Copy()));
            return copy;
        }
    }

    public class Renderer : Component
    {
        public Material[] sharedMaterials;

        // Reading gives this renderer its own copies, so edits don't reach other renderers.
        public Material[] materials
        {
            // Each read makes new copies that the renderer never keeps, so edits to them change
            // nothing on it; Unity instead instantiates the copies once and assigns them to the
            // renderer.
            get => sharedMaterials.Select(m => new Material(m.properties)).ToArray();
            set => sharedMaterials = value;
        }
    }

    public class Material : Object
    {
        internal readonly Dictionary<string, object> properties;

        // The keys are the properties that the material's shader has.
        public Material(Dictionary<string, object> properties)
        {
            this.properties = new Dictionary<string, object>(properties);
        }

        public Texture mainTexture
        {
            get => (Texture)properties["_MainTex"];
            set => properties["_MainTex"] = value;
        }

        public Color color
        {
            set => SetColor("_Color", value);
        }

        public bool HasProperty(string name) => properties.ContainsKey(name);

        public Color GetColor(string name) => (Color)properties[name];

        public void SetColor(string name, Color value) => properties[name] = value;
    }

    public class Texture : Object
    {
        public readonly int width, height;
        internal readonly Color[] Pixels;

        protected Texture(int width, int height)
        {
            this.width = width;
            this.height = height;
            Pixels = new Color[width * height];
        }
    }

    public enum TextureFormat
    {
        RGBA32,
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) : base(width, height)
        {
        }

        public Color[] GetPixels() => (Color[])Pixels.Clone();

        public void SetPixels(Color[] colors) => colors.CopyTo(Pixels, 0);

        // The engine uploads the pixels to the GPU here; there is none to upload to.
        public void Apply(bool updateMipmaps)
        {
        }

        public void ReadPixels(Rect source, int destX, int destY)
        {
            var from = RenderTexture.active;
            for (var y = 0; y < source.height; y++)
            {
                Array.Copy(from.Pixels, (int)(source.y + y) * from.width + (int)source.x, Pixels, (destY + y) * width + destX, (int)source.width);
            }
        }
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active;

        private RenderTexture(int width, int height) : base(width, height)
        {
        }

        /// <summary>
        /// Always a new texture; Unity hands back pooled ones that were released earlier.
        /// </summary>
        public static RenderTexture GetTemporary(int width, int height, int depthBuffer) => new RenderTexture(width, height);

        public static void ReleaseTemporary(RenderTexture temp)
        {
        }
    }

    public static class Graphics
    {
        /// <summary>
        /// Copies pixels index by index with no shader or scaling, so it fails unless the
        /// destination holds at least as many pixels; Unity scales the source to fit.
        /// </summary>
        public static void Blit(Texture source, RenderTexture dest) => source.Pixels.CopyTo(dest.Pixels, 0);
    }

    public class Sprite : Object
    {
    }

    public struct Rect
    {
        public float x, y, width, height;

        public Rect(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }
    }

    public struct Color
    {
        public static readonly Color white = new Color(1f, 1f, 1f, 1f);
        public float r, g, b, a;

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public override string ToString() => FormattableString.Invariant($"RGBA({r:F3}, {g:F3}, {b:F3}, {a:F3})");
    }

    public struct Color32
    {
        private readonly Color color;

        public Color32(byte r, byte g, byte b, byte a)
        {
            color = new Color(r / 255f, g / 255f, b / 255f, a / 255f);
        }

        public static implicit operator Color(Color32 c) => c.color;
    }

    public static class Mathf
    {
        public static float Clamp01(float value) => Math.Max(0f, Math.Min(1f, value));
    }
}
