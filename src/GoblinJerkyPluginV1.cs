using BepInEx;
using Jotunn.Configs;
using Jotunn.Entities;
using Jotunn.Managers;
using UnityEngine;

namespace GoblinJerkyMod
{
    [BepInPlugin("com.yourname.goblinjerky", "Goblin Jerky", "1.0.0")]
    [BepInDependency(Jotunn.Main.ModGuid)]
    public class GoblinJerkyPluginV1 : BaseUnityPlugin
    {
        // Military green (#808644) made into a color Unity can use directly.
        private static readonly Color MeshTint = new Color32(128, 134, 68, 255);

        /// <summary>
        /// Waits for the vanilla prefabs, because the cloned and copied items do not exist yet at
        /// load time.
        /// </summary>
        private void Awake()
        {
            PrefabManager.OnVanillaPrefabsAvailable += AddJerky;
        }

        private void AddJerky()
        {
            // Unsubscribes right away so the item is registered only once, even if vanilla prefabs
            // are reported as available again.
            PrefabManager.OnVanillaPrefabsAvailable -= AddJerky;

            var config = new ItemConfig
            {
                Name = "Goblin Jerky",
                Description = "Chopped up into little pieces for a decent meal.",
                CraftingStation = CraftingStations.Cauldron,
                MinStationLevel = 4,
                Amount = 2,
                Requirements = new RequirementConfig[]
                {
                    new RequirementConfig("TrophyGoblin", 1, 0, true),
                    new RequirementConfig("Honey", 1, 0, true)
                }
            };

            // Cloned from boar jerky, so model, icon and any stats not overwritten below all come
            // from that item.
            var item = new CustomItem("GoblinJerky", "BoarJerky", config);

            // Same food stats as cooked lox meat.
            // Food values are copied one at a time, so any food field not listed here keeps the
            // boar jerky's value.
            var baseShared = PrefabManager.Cache.GetPrefab<ItemDrop>("CookedLoxMeat").m_itemData.m_shared;
            var shared = item.ItemDrop.m_itemData.m_shared;
            shared.m_food = baseShared.m_food;
            shared.m_foodStamina = baseShared.m_foodStamina;
            shared.m_foodEitr = baseShared.m_foodEitr;
            shared.m_foodBurnTime = baseShared.m_foodBurnTime;
            shared.m_foodRegen = baseShared.m_foodRegen;

            // Tint every material on the item's mesh.
            foreach (var renderer in item.ItemPrefab.GetComponentsInChildren<Renderer>(true))
            {
                // Renderer.materials hands back copies, so the tinted array must be assigned back
                // for the change to stick.
                var mats = renderer.materials;
                foreach (var m in mats)
                {
                    m.color = MeshTint;
                }
                renderer.materials = mats;
            }

            // Give it its own icon instead of borrowing the boar jerky's. The
            // mod expects GoblinJerky.png to sit in the plugin folder.
            string iconPath = System.IO.Path.Combine(
                System.IO.Path.GetDirectoryName(Info.Location), "GoblinJerky.png");
            // With no icon file present, the cloned boar jerky icon is kept rather than failing.
            if (System.IO.File.Exists(iconPath))
            {
                shared.m_icons = new Sprite[]
                {
                    Jotunn.Utils.AssetUtils.LoadSpriteFromFile(iconPath)
                };
            }
            else
            {
                Logger.LogWarning("GoblinJerky.png not found at " + iconPath + ", using the boar jerky icon.");
            }

            ItemManager.Instance.AddItem(item);
        }
    }
}
