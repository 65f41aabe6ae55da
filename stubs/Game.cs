// Stands in for the game: its item component, the few vanilla items the plugin builds on, and the
// moment they become available to plugins.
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
            Material = 1,
            Consumable = 2,
        }

        public class SharedData
        {
            public string m_name;
            public string m_description;
            public ItemType m_itemType = ItemType.Consumable;
            public float m_food;
            public float m_foodStamina;
            public float m_foodEitr;
            public float m_foodBurnTime;
            public float m_foodRegen;
            public StatusEffect m_consumeStatusEffect;
            public Sprite[] m_icons;

            public SharedData Clone()
            {
                return (SharedData)MemberwiseClone();
            }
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

    // Creates the vanilla items anew and tells the plugins they are available.
    public static void LoadVanillaPrefabs()
    {
        var boarJerky = AddPrefab("BoarJerky", 23f, 13f, 1800f, 2f, NewMaterial(NewTexture(0.5f, 0.8f)));
        boarJerky.m_consumeStatusEffect = new StatusEffect { name = "SE_Jerky" };
        // A texture shared by two materials, and a material with no texture at all.
        var wolfTexture = NewTexture(0.3f, 0.6f);
        var untextured = new Material("glow_mat", "_BaseColor");
        untextured.SetColor("_BaseColor", Brown);
        AddPrefab("WolfJerky", 33f, 23f, 1800f, 3f, NewMaterial(wolfTexture), NewMaterial(wolfTexture), untextured);
        AddPrefab("CookedLoxMeat", 50f, 16f, 2400f, 4f, NewMaterial(NewTexture(0.4f, 0.2f)));
        PrefabManager.VanillaPrefabsAvailable();
    }

    private static ItemDrop.ItemData.SharedData AddPrefab(string name, float food, float stamina, float burnTime, float regen, params Material[] materials)
    {
        var prefab = new GameObject(name);
        prefab.AddComponent<Renderer>().sharedMaterials = materials;
        var shared = prefab.AddComponent<ItemDrop>().m_itemData.m_shared;
        shared.m_name = name;
        shared.m_food = food;
        shared.m_foodStamina = stamina;
        shared.m_foodBurnTime = burnTime;
        shared.m_foodRegen = regen;
        shared.m_icons = new[] { new Sprite { name = name } };
        PrefabManager.Cache.Prefabs[name] = prefab;
        return shared;
    }

    private static Material NewMaterial(Texture texture)
    {
        var material = new Material("item_mat", "_MainTex", "_Color");
        material.mainTexture = texture;
        material.SetColor("_Color", Brown);
        return material;
    }

    // A 2x2 texture: one grey pixel, one light pixel half transparent, and two black pixels.
    private static Texture2D NewTexture(float grey, float light)
    {
        var texture = new Texture2D(2, 2, TextureFormat.RGBA32, false);
        texture.SetPixels(new[] { new Color(grey, grey, grey, 1f), new Color(light, light, light, 0.5f), new Color(0f, 0f, 0f, 1f), new Color(0f, 0f, 0f, 1f) });
        return texture;
    }
}
