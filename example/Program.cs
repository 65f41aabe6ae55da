// The host's part: the loader creates the plugin, the game makes its vanilla items available, and
// what the plugin registered is printed.
using System;
using System.Linq;
using GoblinJerkyMod;
using Jotunn.Managers;
using UnityEngine;

// Order matters, as in the tests: the plugin is created, which runs its Awake through
// AddComponent, before LoadVanillaPrefabs raises the vanilla prefabs event.
Game.Start();
new GameObject("BepInEx_Manager").AddComponent<GoblinJerkyPlugin>();
Game.LoadVanillaPrefabs();

foreach (var item in ItemManager.Instance.Items)
{
    var shared = item.ItemDrop.m_itemData.m_shared;
    Console.WriteLine($"\n{item.ItemPrefab.name}: {shared.m_name} ({shared.m_itemType}) - {shared.m_description}");
    Console.WriteLine($"  health {shared.m_food}, stamina {shared.m_foodStamina}, eitr {shared.m_foodEitr}, burn time {shared.m_foodBurnTime}, regen {shared.m_foodRegen}");
    // A null consume effect prints as none, and the icon list must hold at least one sprite or
    // indexing throws.
    Console.WriteLine($"  consume effect {shared.m_consumeStatusEffect?.name ?? "none"}, icon {shared.m_icons[0].name}");
    foreach (var material in item.ItemPrefab.GetComponentsInChildren<Renderer>(true).SelectMany(r => r.sharedMaterials))
    {
        // mainTexture reads _MainTex straight from the properties, so an untextured material is
        // checked first; only pixel 0 is printed, which is enough to show the tint.
        var pixel = material.HasProperty("_MainTex") ? ((Texture2D)material.mainTexture).GetPixels()[0].ToString() : "no texture";
        var color = material.HasProperty("_Color") ? "_Color" : "_BaseColor";
        Console.WriteLine($"  material: first pixel {pixel}, {color} {material.GetColor(color)}");
    }
}

foreach (var recipe in ItemManager.Instance.Recipes.Select(r => r.Recipe))
{
    // Each requirement prints as its amount then its item, joined with plus signs, for example 2
    // LilPieces + 1 Honey.
    var requirements = string.Join(" + ", recipe.Requirements.Select(r => r.Amount + " " + r.Item));
    Console.WriteLine($"\n{recipe.Name}: {requirements} -> {recipe.Amount} {recipe.Item} at {recipe.CraftingStation} level {recipe.MinStationLevel}");
}
