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
        public string name { get; set; }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        internal Component Copy()
        {
            return (Component)MemberwiseClone();
        }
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
            Attach(component);
            // The engine calls Awake as soon as the component is added.
            typeof(T).GetMethod("Awake", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(component, null);
            return component;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            return components.OfType<T>().ToArray();
        }

        // The copy's components are shallow copies, so its renderers share the original's materials.
        internal GameObject Instantiate(string name)
        {
            var copy = new GameObject(name);
            foreach (var component in components)
            {
                copy.Attach(component.Copy());
            }
            return copy;
        }

        private void Attach(Component component)
        {
            component.gameObject = this;
            components.Add(component);
        }
    }

    public class Renderer : Component
    {
        public Material[] sharedMaterials { get; set; } = new Material[0];

        // Reading gives this renderer its own copies, so edits don't reach other renderers.
        public Material[] materials
        {
            get { return sharedMaterials.Select(m => new Material(m)).ToArray(); }
            set { sharedMaterials = value; }
        }
    }

    public class Material : Object
    {
        private readonly Dictionary<string, object> properties;

        // The names are the properties that the material's shader has.
        public Material(string name, params string[] propertyNames)
        {
            this.name = name;
            properties = propertyNames.ToDictionary(p => p, p => (object)null);
        }

        public Material(Material source)
        {
            name = source.name;
            properties = new Dictionary<string, object>(source.properties);
        }

        public Texture mainTexture
        {
            get { return properties.TryGetValue("_MainTex", out var texture) ? (Texture)texture : null; }
            set { properties["_MainTex"] = value; }
        }

        public bool HasProperty(string name)
        {
            return properties.ContainsKey(name);
        }

        public Color GetColor(string name)
        {
            return properties.TryGetValue(name, out var color) && color != null ? (Color)color : default(Color);
        }

        public void SetColor(string name, Color value)
        {
            properties[name] = value;
        }
    }

    public class Texture : Object
    {
        internal readonly Color[] Pixels;

        protected Texture(int width, int height)
        {
            this.width = width;
            this.height = height;
            Pixels = new Color[width * height];
        }

        public int width { get; }

        public int height { get; }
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

        public Color[] GetPixels()
        {
            return (Color[])Pixels.Clone();
        }

        public void SetPixels(Color[] colors)
        {
            colors.CopyTo(Pixels, 0);
        }

        // Uploads to the GPU in the engine; here the pixels already are where they are read.
        public void Apply(bool updateMipmaps)
        {
        }

        public void ReadPixels(Rect source, int destX, int destY)
        {
            var from = RenderTexture.active;
            for (var y = 0; y < (int)source.height; y++)
            {
                for (var x = 0; x < (int)source.width; x++)
                {
                    Pixels[(destY + y) * width + destX + x] = from.Pixels[((int)source.y + y) * from.width + (int)source.x + x];
                }
            }
        }
    }

    public class RenderTexture : Texture
    {
        private RenderTexture(int width, int height) : base(width, height)
        {
        }

        public static RenderTexture active { get; set; }

        public static RenderTexture GetTemporary(int width, int height, int depthBuffer)
        {
            return new RenderTexture(width, height);
        }

        public static void ReleaseTemporary(RenderTexture temp)
        {
        }
    }

    public static class Graphics
    {
        public static void Blit(Texture source, RenderTexture dest)
        {
            source.Pixels.CopyTo(dest.Pixels, 0);
        }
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
        public float r, g, b, a;

        public static Color white => new Color(1f, 1f, 1f, 1f);

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public override string ToString()
        {
            return FormattableString.Invariant($"RGBA({r:F3}, {g:F3}, {b:F3}, {a:F3})");
        }
    }

    public struct Color32
    {
        public byte r, g, b, a;

        public Color32(byte r, byte g, byte b, byte a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static implicit operator Color(Color32 c)
        {
            return new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f);
        }
    }

    public static class Mathf
    {
        public static float Clamp01(float value)
        {
            return Math.Max(0f, Math.Min(1f, value));
        }
    }
}
