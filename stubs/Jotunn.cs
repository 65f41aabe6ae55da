// Stands in for the Jotunn modding library: item and recipe configs, cloned custom items, and the
// managers that find the game's prefabs and keep what a plugin adds.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Jotunn
{
    public static class Main
    {
        public const string ModGuid = "com.jotunn.jotunn";
    }
}

namespace Jotunn.Configs
{
    public class ItemConfig
    {
        public string Name, Description, CraftingStation;
        public int MinStationLevel, Amount;
        public RequirementConfig[] Requirements;
    }

    public class RecipeConfig
    {
        public string Name, Item, CraftingStation;
        public int Amount, MinStationLevel;
        public RequirementConfig[] Requirements;
    }

    public class RequirementConfig
    {
        public readonly string Item;
        public readonly int Amount;

        /// <summary>
        /// amountPerLevel and recover are dropped in this stub, while Jotunn's RequirementConfig
        /// keeps them as AmountPerLevel and Recover.
        /// </summary>
        public RequirementConfig(string item, int amount, int amountPerLevel, bool recover)
        {
            Item = item;
            Amount = amount;
        }
    }

    public static class CraftingStations
    {
        public const string Cauldron = "piece_cauldron";
    }
}

namespace Jotunn.Entities
{
    public class CustomItem
    {
        public readonly GameObject ItemPrefab;
        public readonly ItemDrop ItemDrop;

        // The clone gets its own item data, so edits to it leave the base item alone.
        public CustomItem(string name, string basePrefabName, Configs.ItemConfig config)
        {
            ItemPrefab = Managers.PrefabManager.Cache.Prefabs[basePrefabName].Instantiate(name);
            ItemDrop = ItemPrefab.GetComponent<ItemDrop>();
            ItemDrop.m_itemData = ItemDrop.m_itemData.Clone();
            // Only Name and Description are taken from the config in this stub; Jotunn also
            // applies its other settings, such as the crafting station and requirements.
            ItemDrop.m_itemData.m_shared.m_name = config.Name;
            ItemDrop.m_itemData.m_shared.m_description = config.Description;
        }
    }

    public class CustomRecipe
    {
        public readonly Configs.RecipeConfig Recipe;

        public CustomRecipe(Configs.RecipeConfig recipe)
        {
            Recipe = recipe;
        }
    }
}

namespace Jotunn.Managers
{
    public static class PrefabManager
    {
        public static event Action OnVanillaPrefabsAvailable;

        internal static void VanillaPrefabsAvailable() => OnVanillaPrefabsAvailable?.Invoke();

        internal static void Reset()
        {
            OnVanillaPrefabsAvailable = null;
            Cache.Prefabs.Clear();
        }

        public static class Cache
        {
            internal static readonly Dictionary<string, GameObject> Prefabs = new Dictionary<string, GameObject>();

            public static T GetPrefab<T>(string name) => Prefabs[name].GetComponent<T>();
        }
    }

    public class ItemManager
    {
        public static ItemManager Instance = new ItemManager();
        public readonly List<Entities.CustomItem> Items = new List<Entities.CustomItem>();
        public readonly List<Entities.CustomRecipe> Recipes = new List<Entities.CustomRecipe>();

        /// <summary>
        /// This stub adds every item, duplicates included, while Jotunn's AddItem refuses one
        /// already added and returns false.
        /// </summary>
        public void AddItem(Entities.CustomItem customItem) => Items.Add(customItem);

        public void AddRecipe(Entities.CustomRecipe customRecipe) => Recipes.Add(customRecipe);
    }
}

namespace Jotunn.Utils
{
    public static class AssetUtils
    {
        // The file is read, so a missing or unreadable one fails as it would in the game.
        public static Sprite LoadSpriteFromFile(string spritePath)
        {
            System.IO.File.ReadAllBytes(spritePath);
            return new Sprite { name = System.IO.Path.GetFileNameWithoutExtension(spritePath) };
        }
    }
}
