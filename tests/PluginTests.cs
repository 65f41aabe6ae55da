/*
 * xUnit tests that check what the plugin registers, loading it the way the host does. Each test
 * gets a fresh instance whose constructor points Console at a StringWriter and then runs Load, so
 * the plugin's messages land in log. The helpers find items in ItemManager.Instance and base-game
 * prefabs in PrefabManager.Cache, and reduce food values and recipes to arrays and tuples that
 * compare by value.
 */
using System;
using System.IO;
using System.Linq;
using GoblinJerkyMod;
using Jotunn.Managers;
using UnityEngine;
using Xunit;

public class PluginTests
{
    private readonly StringWriter log = new StringWriter();

    public PluginTests()
    {
        // Set before Load so that messages written while loading are captured too.
        Console.SetOut(log);
        Load();
    }

    // As the host does it: the loader creates the plugin, then the game's vanilla items appear.
    private static void Load()
    {
        Game.Start();
        new GameObject("BepInEx_Manager").AddComponent<GoblinJerkyPlugin>();
        Game.LoadVanillaPrefabs();
    }

    /// <summary>
    /// Single fails when the item is missing or registered more than once, so each lookup also
    /// checks that there is exactly one.
    /// </summary>
    private static GameObject Prefab(string name) => ItemManager.Instance.Items.Single(i => i.ItemPrefab.name == name).ItemPrefab;

    private static ItemDrop.ItemData.SharedData Shared(string name) => Prefab(name).GetComponent<ItemDrop>().m_itemData.m_shared;

    private static ItemDrop.ItemData.SharedData Vanilla(string name) => PrefabManager.Cache.GetPrefab<ItemDrop>(name).m_itemData.m_shared;

    /// <summary>
    /// The order is health, stamina, eitr, burn time, regen; new float[5] in a test means all five
    /// are zero.
    /// </summary>
    private static float[] Food(ItemDrop.ItemData.SharedData s) => new[] { s.m_food, s.m_foodStamina, s.m_foodEitr, s.m_foodBurnTime, s.m_foodRegen };

    private static object Recipe(string name)
    {
        var r = ItemManager.Instance.Recipes.Single(c => c.Recipe.Name == name).Recipe;
        // The tuple compares by value, with requirements joined as in the host, for example 1
        // TrophyGoblin.
        return (r.Amount, r.Item, r.CraftingStation, r.MinStationLevel, string.Join(" + ", r.Requirements.Select(q => q.Amount + " " + q.Item)));
    }

    [Fact]
    public void LoadRegistersEverythingOnceEvenIfTheEventIsRaisedAgain()
    {
        // Raising the event a second time after the constructor's load must still leave two items
        // and three recipes: two for LilPieces and one for GoblinJerky.
        Game.LoadVanillaPrefabs();
        Assert.Equal(new[] { "LilPieces", "GoblinJerky" }, ItemManager.Instance.Items.Select(i => i.ItemPrefab.name));
        Assert.Equal(3, ItemManager.Instance.Recipes.Count);
    }

    [Fact]
    public void LilPiecesIsAMaterialWithNoFood()
    {
        var shared = Shared("LilPieces");
        Assert.Equal(("Lil Pieces", ItemDrop.ItemData.ItemType.Material, null), (shared.m_name, shared.m_itemType, shared.m_consumeStatusEffect));
        Assert.Equal(new float[5], Food(shared));
    }

    [Fact]
    public void GoblinJerkyTakesBurnTimeAndRegenFromCookedLoxMeat()
    {
        var lox = Vanilla("CookedLoxMeat");
        Assert.Equal("Goblin Jerky", Shared("GoblinJerky").m_name);
        Assert.Equal(new[] { 50f, 50f, 0f, lox.m_foodBurnTime, lox.m_foodRegen }, Food(Shared("GoblinJerky")));
    }

    [Fact]
    public void ATrophyGivesTwoLilPiecesAtThePrepTable()
    {
        Assert.Equal((2, "LilPieces", "piece_preptable", 1, "1 TrophyGoblin"), Recipe("Recipe_LilPieces_Fuling"));
        Assert.Equal((2, "LilPieces", "piece_preptable", 1, "1 TrophyGoblinBrute"), Recipe("Recipe_LilPieces_Berserker"));
    }

    [Fact]
    public void TwoLilPiecesAndHoneyGiveTwoGoblinJerkyAtTheCauldron()
    {
        Assert.Equal((2, "GoblinJerky", "piece_cauldron", 4, "2 LilPieces + 1 Honey"), Recipe("Recipe_GoblinJerky"));
    }

    [Fact]
    public void TintTurnsAGreyPixelMilitaryGreenKeepsAlphaAndWhitensTheColor()
    {
        var material = Prefab("LilPieces").GetComponent<Renderer>().sharedMaterials.Single();
        var pixels = ((Texture2D)material.mainTexture).GetPixels();
        Assert.Equal("RGBA(0.552, 0.578, 0.293, 1.000)", pixels[0].ToString());
        // The tint keeps alpha, so the second pixel's 0.5 stays.
        Assert.Equal(0.5f, pixels[1].a);
        Assert.Equal(Color.white, material.GetColor("_Color"));
        Assert.Contains("LilPieces: tinted 1 material(s).", log.ToString());
    }

    [Fact]
    public void TintCopiesASharedTextureOnceWhitensAnUntexturedMaterialAndLeavesTheBaseItemAlone()
    {
        var materials = Prefab("GoblinJerky").GetComponent<Renderer>().sharedMaterials;
        var wolf = PrefabManager.Cache.GetPrefab<Renderer>("WolfJerky").sharedMaterials;
        // Same checks identity: two materials that shared one texture still share a single tinted
        // copy.
        Assert.Same(materials[0].mainTexture, materials[1].mainTexture);
        Assert.False(materials[2].HasProperty("_MainTex"));
        Assert.Equal(Color.white, materials[2].GetColor("_BaseColor"));
        // The base WolfJerky's texture, colour and food stay as they were, so the tint and the
        // data changes went to copies.
        Assert.Equal(0.3f, ((Texture2D)wolf[0].mainTexture).GetPixels()[0].r);
        Assert.NotEqual(Color.white, wolf[2].GetColor("_BaseColor"));
        Assert.Equal(33f, Vanilla("WolfJerky").m_food);
    }

    [Fact]
    public void IconsBesideTheDllBecomeTheItemsIconsAndAMissingOneIsWarnedAbout()
    {
        Assert.Equal(new[] { "LilPieces", "GoblinJerky" }, new[] { "LilPieces", "GoblinJerky" }.Select(n => Shared(n).m_icons.Single().name));
        var path = Path.Combine(Path.GetDirectoryName(typeof(GoblinJerkyPlugin).Assembly.Location), "GoblinJerky.png");
        // The icon is moved aside and the plugin is loaded again; finally puts it back even if
        // Load throws, since the other tests need it.
        File.Move(path, path + ".aside");
        try
        {
            Load();
        }
        finally
        {
            File.Move(path + ".aside", path);
        }
        Assert.Contains("[Warning:Goblin Jerky] GoblinJerky.png not found at " + path, log.ToString());
        // Without the file, the item keeps the icon of its base item.
        Assert.Equal("WolfJerky", Shared("GoblinJerky").m_icons.Single().name);
    }
}
