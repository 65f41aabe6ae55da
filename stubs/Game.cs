// Stands in for the game: its item component, the few vanilla items the plugin builds on, and the
// moment they become available to plugins.
using System.Collections.Generic;
using Jotunn.Managers;
using UnityEngine;

public class StatusEffect : Object
{
}

public class ItemDrop : MonoBehaviour
{
    public ItemData m_itemData = new ItemData();

    public class ItemData
    {
        public SharedData m_shared = new SharedData();

        public ItemData Clone()
        {
            var copy = (ItemData)MemberwiseClone();
            copy.m_shared = m_shared.Clone();
            return copy;
        }

        public enum ItemType
        {
            Material,
            Consumable,
        }

        public class SharedData
        {
            public string m_name, m_description;
            public ItemType m_itemType = ItemType.Consumable;
            public float m_food, m_foodStamina, m_foodEitr, m_foodBurnTime, m_foodRegen;
            public StatusEffect m_consumeStatusEffect;
            public Sprite[] m_icons;

            internal SharedData Clone() => (SharedData)MemberwiseClone();
        }
    }
}

public static class Game
{
    private static readonly Color Brown = new Color(0.6f, 0.4f, 0.2f, 1f);

    // A new game: what earlier plugins registered or waited for is forgotten.
    public static void Start()
    {
        ItemManager.Instance = new ItemManager();
        PrefabManager.Reset();
    }

    // Creates the vanilla items anew and tells the plugins that they are available.
    public static void LoadVanillaPrefabs()
    {
        AddPrefab("BoarJerky", 23f, 2f, Textured(NewTexture(0.5f))).m_consumeStatusEffect = new StatusEffect { name = "SE_Jerky" };
        // A texture shared by two materials, and a material with no texture at all.
        var wolfTexture = NewTexture(0.3f);
        var untextured = new Material(new Dictionary<string, object> { ["_BaseColor"] = Brown });
        AddPrefab("WolfJerky", 33f, 3f, Textured(wolfTexture), Textured(wolfTexture), untextured);
        AddPrefab("CookedLoxMeat", 50f, 4f, Textured(NewTexture(0.8f)));
        PrefabManager.VanillaPrefabsAvailable();
    }

    private static ItemDrop.ItemData.SharedData AddPrefab(string name, float food, float regen, params Material[] materials)
    {
        var prefab = new GameObject(name);
        prefab.AddComponent<Renderer>().sharedMaterials = materials;
        var shared = prefab.AddComponent<ItemDrop>().m_itemData.m_shared;
        shared.m_name = name;
        shared.m_food = food;
        shared.m_foodStamina = food / 2;
        shared.m_foodBurnTime = food * 60;
        shared.m_foodRegen = regen;
        shared.m_icons = new[] { new Sprite { name = name } };
        PrefabManager.Cache.Prefabs[name] = prefab;
        return shared;
    }

    private static Material Textured(Texture texture) => new Material(new Dictionary<string, object> { ["_MainTex"] = texture, ["_Color"] = Brown });

    // A 2x2 texture: a grey pixel, a light half-transparent one and two clear ones.
    private static Texture2D NewTexture(float grey)
    {
        var texture = new Texture2D(2, 2, TextureFormat.RGBA32, false);
        texture.SetPixels(new[] { new Color(grey, grey, grey, 1f), new Color(0.9f, 0.9f, 0.9f, 0.5f), new Color(), new Color() });
        return texture;
    }
}
