/*
 * Adds two items and their recipes through Jotunn once the game's built-in prefabs are ready. Lil
 * Pieces is a clone of BoarJerky turned into a plain material, and Goblin Jerky is a clone of
 * WolfJerky with new food values. Both get a green-recolored model and an optional icon from the
 * plugin folder. The recipes form a chain: a goblin trophy at the prep table gives pieces, and
 * pieces plus honey at a level-4 cauldron give jerky.
 */
using BepInEx;
using Jotunn.Configs;
using Jotunn.Entities;
using Jotunn.Managers;
using Jotunn.Utils;
using System.IO;
using UnityEngine;

namespace GoblinJerkyMod
{
    [BepInPlugin("com.yourname.goblinjerky", "Goblin Jerky", "1.3.0")]
    [BepInDependency(Jotunn.Main.ModGuid)]
    public class GoblinJerkyPlugin : BaseUnityPlugin
    {
        /// <summary>
        /// Through the chain, one trophy yields 2 pieces, and 2 pieces plus 1 honey yield 2 jerky,
        /// so each trophy becomes 2 jerky.
        /// </summary>
        private const int PiecesPerTrophy = 2;
        private const int PiecesPerJerky = 2;
        private const int JerkyPerCraft = 2;
        private const int CauldronLevel = 4;
        private const float JerkyHealth = 50f;
        private const float JerkyStamina = 50f;

        private static readonly Color MeshTint = new Color32(128, 134, 68, 255);

        private const float Brightness = 2.2f;

        private void Awake()
        {
            // The work waits for this event because the items are cloned by prefab name and the
            // burn-time lookup needs the prefab cache filled.
            PrefabManager.OnVanillaPrefabsAvailable += AddItems;
        }

        private void AddItems()
        {
            // Unsubscribing first stops a later firing of the event from registering the items and
            // recipes a second time.
            PrefabManager.OnVanillaPrefabsAvailable -= AddItems;
            AddLilPieces();
            AddGoblinJerky();
            // Recipes come last so the LilPieces and GoblinJerky names they reference are already
            // registered.
            AddRecipes();
        }

        private void AddLilPieces()
        {
            var config = new ItemConfig
            {
                Name = "Lil Pieces",
                Description = "Chopped up lil pieces. Cook them up and fry them.",
            };

            var pieces = new CustomItem("LilPieces", "BoarJerky", config);
            var shared = pieces.ItemDrop.m_itemData.m_shared;
            // Zeroing every food field and clearing the consume effect leaves the clone with
            // nothing that makes it food; it only supplies the model and default icon.
            shared.m_itemType = ItemDrop.ItemData.ItemType.Material;
            shared.m_food = 0f;
            shared.m_foodStamina = 0f;
            shared.m_foodEitr = 0f;
            shared.m_foodBurnTime = 0f;
            shared.m_foodRegen = 0f;
            shared.m_consumeStatusEffect = null;

            TintModel(pieces.ItemPrefab);
            SetIcon(shared, "LilPieces.png");

            ItemManager.Instance.AddItem(pieces);
        }

        private void AddGoblinJerky()
        {
            var config = new ItemConfig
            {
                Name = "Goblin Jerky",
                Description = "A decent meal.",
            };

            var jerky = new CustomItem("GoblinJerky", "WolfJerky", config);
            var baseShared = PrefabManager.Cache.GetPrefab<ItemDrop>("CookedLoxMeat").m_itemData.m_shared;
            var shared = jerky.ItemDrop.m_itemData.m_shared;

            shared.m_food = JerkyHealth;
            shared.m_foodStamina = JerkyStamina;
            shared.m_foodEitr = 0f;
            // Burn time and regen are copied from CookedLoxMeat, while health and stamina are
            // fixed at 50 each.
            shared.m_foodBurnTime = baseShared.m_foodBurnTime;
            shared.m_foodRegen = baseShared.m_foodRegen;

            TintModel(jerky.ItemPrefab);
            SetIcon(shared, "GoblinJerky.png");

            ItemManager.Instance.AddItem(jerky);
        }

        private void AddRecipes()
        {
            AddPiecesRecipe("TrophyGoblin", "Recipe_LilPieces_Fuling");
            AddPiecesRecipe("TrophyGoblinBrute", "Recipe_LilPieces_Berserker");

            var recipe = new RecipeConfig
            {
                Name = "Recipe_GoblinJerky",
                Item = "GoblinJerky",
                Amount = JerkyPerCraft,
                CraftingStation = CraftingStations.Cauldron,
                MinStationLevel = CauldronLevel,
                Requirements = new[]
                {
                    new RequirementConfig("LilPieces", PiecesPerJerky, 0, true),
                    new RequirementConfig("Honey", 1, 0, true),
                },
            };

            ItemManager.Instance.AddRecipe(new CustomRecipe(recipe));
        }

        private void AddPiecesRecipe(string trophy, string recipeName)
        {
            var recipe = new RecipeConfig
            {
                Name = recipeName,
                Item = "LilPieces",
                Amount = PiecesPerTrophy,
                CraftingStation = "piece_preptable",
                MinStationLevel = 1,
                Requirements = new[]
                {
                    new RequirementConfig(trophy, 1, 0, true),
                },
            };

            ItemManager.Instance.AddRecipe(new CustomRecipe(recipe));
        }

        private void SetIcon(ItemDrop.ItemData.SharedData shared, string fileName)
        {
            // The icon files are looked up next to the plugin's own assembly file.
            var path = Path.Combine(Path.GetDirectoryName(Info.Location), fileName);
            if (File.Exists(path))
            {
                shared.m_icons = new[] { AssetUtils.LoadSpriteFromFile(path) };
            }
            else
            {
                // Without the file, m_icons stays as it was cloned from the base item.
                Logger.LogWarning(fileName + " not found at " + path + ", using the base item's icon.");
            }
        }

        private void TintModel(GameObject prefab)
        {
            // Keying on the source texture means materials that share a texture reuse a single
            // recolored copy.
            var copies = new System.Collections.Generic.Dictionary<Texture, Texture2D>();
            int count = 0;

            foreach (var renderer in prefab.GetComponentsInChildren<Renderer>(true))
            {
                // The array is reassigned to the renderer after editing so the changes are stored
                // on it.
                var mats = renderer.materials;
                foreach (var mat in mats)
                {
                    if (mat.HasProperty("_MainTex") && mat.mainTexture != null)
                    {
                        var src = mat.mainTexture;
                        Texture2D copy;
                        if (!copies.TryGetValue(src, out copy))
                        {
                            copy = MakeGreenTexture(src);
                            copies[src] = copy;
                        }
                        mat.mainTexture = copy;
                        count++;
                    }
                    // White base colors keep the shader from multiplying the new green texture by
                    // the old tint.
                    if (mat.HasProperty("_Color")) mat.SetColor("_Color", Color.white);
                    if (mat.HasProperty("_BaseColor")) mat.SetColor("_BaseColor", Color.white);
                }
                renderer.materials = mats;
            }

            // The count is of retextured material slots, not of distinct textures.
            Logger.LogInfo(prefab.name + ": tinted " + count + " material(s).");
        }

        private static Texture2D MakeGreenTexture(Texture src)
        {
            int w = src.width;
            int h = src.height;

            // Blitting through a temporary render texture lets the pixels be read back on the CPU.
            RenderTexture rt = RenderTexture.GetTemporary(w, h, 0);
            Graphics.Blit(src, rt);
            // ReadPixels reads from the active render target, so it is swapped in and the previous
            // one is restored afterwards.
            RenderTexture prev = RenderTexture.active;
            RenderTexture.active = rt;

            var tex = new Texture2D(w, h, TextureFormat.RGBA32, true);
            tex.ReadPixels(new Rect(0, 0, w, h), 0, 0);
            RenderTexture.active = prev;
            RenderTexture.ReleaseTemporary(rt);

            var px = tex.GetPixels();
            for (int i = 0; i < px.Length; i++)
            {
                // Weighted grey times tint, for example pixel (0.5,0.5,0.5): luma 0.5, times 2.2
                // gives 1.1, and times the tint's 0.502/0.525/0.267 gives (0.552,0.578,0.293).
                // Bright pixels clamp to 1, and alpha is kept.
                float luma = px[i].r * 0.30f + px[i].g * 0.59f + px[i].b * 0.11f;
                px[i] = new Color(
                    Mathf.Clamp01(luma * Brightness * MeshTint.r),
                    Mathf.Clamp01(luma * Brightness * MeshTint.g),
                    Mathf.Clamp01(luma * Brightness * MeshTint.b),
                    px[i].a
                );
            }
            tex.SetPixels(px);
            // Passing true rebuilds the mip levels, created at 182, from the recolored pixels.
            tex.Apply(true);
            return tex;
        }
    }
}
