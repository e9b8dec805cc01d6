/*
 * Drives the merge game end to end through xUnit. Each test's constructor gives it invariant
 * culture, a new temporary save folder, a captured error stream and the Menu scene. The test then
 * plays through text commands to Program.Run and through host frame, mouse and wait calls. The
 * helper properties look objects up by type on every read, so they see crates and beings spawned
 * or destroyed since the last read. Clicks and drags first wait until their target is the topmost
 * object at its position, as a player would.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

// Each test plays the example's scenes through the stand-in's host side, with a fresh save folder.
public class GameTests
{
    /// <summary>
    /// Gathers everything written to the error stream, so a test can check that no exception text
    /// was printed.
    /// </summary>
    private readonly StringWriter errors = new StringWriter();

    public GameTests()
    {
        // Keeps number texts and click coordinates independent of the machine's culture, for
        // example the comma in "999,999" and the dot in click positions.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        // xUnit builds a new instance for each test, so each test gets its own folder and never
        // loads another test's save file.
        Application.persistentDataPath = Directory.CreateTempSubdirectory().FullName;
        Console.SetError(errors);
        Scenes.Register();
        Host.LoadScene("Menu");
    }

    private static string SaveFile => Path.Combine(Application.persistentDataPath, "GameData.rad");
    private static GameStatus Status => Object.FindObjectOfType<GameStatus>();
    private static Evolver[] Beings => Object.FindObjectsOfType<Evolver>();
    private static BeingDeployment[] Crates => Object.FindObjectsOfType<BeingDeployment>();
    private static float CameraX => Object.FindObjectOfType<Camera>().transform.position.x;

    /// <summary>
    /// Program.Run must reply with an empty string, so any other reply, such as "No button" or "not
    /// interactable", fails the test at that command.
    /// </summary>
    private static void Do(params string[] commands)
    {
        foreach (var command in commands) Assert.Equal("", Program.Run(command));
    }

    private static void StartGame() => Do("press Start", "wait 5");

    /// <summary>
    /// The R format round-trips each float, so the click lands exactly on the target's position.
    /// </summary>
    private static void Click(Vector2 at) => Do(FormattableString.Invariant($"click {at.x:R} {at.y:R}"));

    // Waits, as a player would, until no crate or being lies over the one to press.
    private static Vector2 Uncovered(Component target)
    {
        // Stops after 3600 frames and returns the position anyway, so a target that stays covered
        // ends in a missed click instead of a hanging test.
        for (var i = 0; i < 3600 && Host.ObjectAt(target.transform.position) != target.gameObject; i++) Host.Frame();
        return target.transform.position;
    }

    /// <summary>
    /// Waits a second at a time until a crate exists. The new being is the one Evolver that was
    /// absent before the click, and Single fails if the click made none or several.
    /// </summary>
    private static Evolver ClickCrate()
    {
        while (Crates.Length == 0) Host.Wait(1);
        Host.Frame();
        var before = Beings;
        Click(Uncovered(Crates[0]));
        return Beings.Except(before).Single();
    }

    /// <summary>
    /// Calls the shop's SpawnBeing directly instead of pressing a Buy button.
    /// </summary>
    private static Evolver Spawn(int gen)
    {
        var before = Beings;
        Object.FindObjectOfType<SpawnShopUI>().SpawnBeing(gen);
        return Beings.Except(before).Single();
    }

    /// <summary>
    /// Presses on the uncovered being, then for four frames moves the pointer to the target's
    /// current position, so a moving target is followed. The release and one more frame let the
    /// drop take effect before the test reads the result.
    /// </summary>
    private static void Drag(Evolver being, Evolver onto)
    {
        Host.MouseDown(Uncovered(being));
        for (var i = 0; i < 4; i++)
        {
            Host.Frame();
            Host.MouseMove(onto.transform.position);
        }
        Host.MouseUp();
        Host.Frame();
    }

    [Fact]
    public void StartLoadsTheGameAndAFirstStartClosesTheLoadingScreen()
    {
        Do("press Start");
        Assert.NotNull(Status);
        Do("wait 5");
        Assert.Null(Object.FindObjectOfType<Slider>());
        Assert.DoesNotContain("Exception", errors.ToString());
    }

    [Fact]
    public void AnAutoSavedGameComesBackOnTheNextStart()
    {
        StartGame();
        Status.SetGenStat(2, 1, 2);
        Spawn(0);
        Spawn(0);
        Spawn(2);
        Status.highestGeneration = 2;
        Status.currency = 5000;
        Status.statUpgradeCost = 10000;
        Status.spawnTimeUpgradeCost = 1000;
        Status.spawnTime = 7.5f;
        Status.generationCost[1] = 400;
        Do("wait 26");

        Host.LoadScene("Menu");
        Do("press Start", "wait 3");
        Assert.Equal(2, Status.highestGeneration);
        // The range allows for what the beings earn during the waits.
        Assert.InRange(Status.currency, 5000, 6000);
        Assert.Equal(new[] { 10000, 1000, 7.5f, 400 }, new[] { Status.statUpgradeCost, Status.spawnTimeUpgradeCost, Status.spawnTime, Status.generationCost[1] });
        Assert.Equal(2, Status.GetGenStat(2, 1));
        Assert.Equal(new[] { 0, 0, 2 }, Beings.Select(b => b.generation).OrderBy(g => g));
        // Speed alone at 2 gives sprite index 3, the same as the (0, 2, 0, 3) case in the
        // sprite-index test.
        Assert.Equal("Gen 2 Sprite 3", Beings.Single(b => b.generation == 2).GetComponent<SpriteRenderer>().sprite.name);
    }

    [Fact]
    public void CratesDropEverySpawnTimeUpToSixAndAClickedOneGivesABeing()
    {
        // The first crate is already there after 0.1 s and the second after another 8 s. The count
        // stops at six, and after one is clicked a single spawn time refills it.
        Do("press Start", "wait 0.1");
        Assert.Single(Crates);
        Do("wait 8");
        Assert.Equal(2, Crates.Length);
        Do("wait 40");
        Assert.Equal(6, Crates.Length);
        Assert.Equal(0, ClickCrate().generation);
        Assert.Equal(5, Crates.Length);
        Do("wait 8");
        Assert.Equal(6, Crates.Length);
    }

    [Fact]
    public void BeingsEarnOverTimeAndWhenClicked()
    {
        StartGame();
        var being = ClickCrate();
        var earned = Status.currency;
        Assert.True(earned >= 1);
        Click(Uncovered(being));
        Assert.True(Status.currency >= earned + 1);
        earned = Status.currency;
        Do("wait 4.1");
        Assert.True(Status.currency >= earned + 1);
        Assert.Equal(Status.ConvertTextNumber(Status.currency), Object.FindObjectsOfType<Text>().Single(t => t.name == "Currency").text);
        Status.SetGenStat(4, 0, 5);
        Spawn(4);
        Do("wait 2");
        earned = Status.currency;
        Do("wait 20");
        Assert.InRange(Status.currency - earned, 4 * 1024, 7 * 1024);
    }

    [Fact]
    public void BeingsOfOneGenerationMergeAndOfAnotherStay()
    {
        StartGame();
        Drag(ClickCrate(), ClickCrate());
        var merged = Assert.Single(Beings);
        Assert.Equal(1, merged.generation);
        Drag(ClickCrate(), merged);
        Assert.Equal(new[] { 0, 1 }, Beings.Select(b => b.generation).OrderBy(g => g));
    }

    [Fact]
    public void ANewHighestGenerationOpensTheUpgradeMenuAndGeneration4TurnsThePage()
    {
        StartGame();
        Status.highestGeneration = 3;
        // With 3 already the highest generation, merging two generation-3 beings reaches a new
        // highest of 4. Picking Speed gives generation 4 the stat values 0, 1, 0.
        Drag(Spawn(3), Spawn(3));
        Do("press Pick Speed", "wait 3");
        var being = Assert.Single(Beings);
        Assert.Equal(4, Status.highestGeneration);
        Assert.Equal(new[] { 0, 1, 0 }, Enumerable.Range(0, 3).Select(stat => Status.GetGenStat(4, stat)));
        Assert.Equal("Gen 4 Sprite 3", being.GetComponent<SpriteRenderer>().sprite.name);
        Assert.Contains(Object.FindObjectsOfType<GenInfoPanel>(), panel => panel.name == "Gen 4 Panel");
        // The camera moves to the second page at x = 6, and the merged being lies within 2.25 of
        // that centre.
        Assert.InRange(being.transform.position.x, 3.75f, 8.25f);
        Assert.Equal(6, CameraX, 0.01);
        Assert.EndsWith("not interactable", Program.Run("press Next Page"));
        Do("press Previous Page", "wait 1");
        Assert.Equal(0, CameraX, 0.01);
        Assert.EndsWith("not interactable", Program.Run("press Previous Page"));
        Do("press Next Page", "wait 1");
        Assert.Equal(6, CameraX, 0.01);
    }

    [Fact]
    public void StatUpgradesAreBoughtOnlyWhenTheCurrencyExceedsTheCost()
    {
        StartGame();
        // The costs 100, 10000 and 1000000 grow a hundredfold per purchase, so three buys leave
        // exactly 1 and the next cost is 100000000. A currency equal to that cost is then refused.
        Status.currency = 100 + 10000 + 1000000 + 1;
        Do("press Upgrade Strength", "press Upgrade Speed", "press Upgrade Luck");
        Assert.Equal(new[] { 1, 1, 1 }, Enumerable.Range(0, 3).Select(stat => Status.GetGenStat(0, stat)));
        Assert.Equal(100000000, Status.statUpgradeCost);
        Assert.Equal(1, Status.currency);
        Status.currency = 100000000;
        Do("press Upgrade Strength");
        Assert.Equal(1, Status.GetGenStat(0, 0));
        Assert.Equal(100000000, Status.currency);
    }

    [Fact]
    public void SpawnSpeedUpgradeIsHalfASecondForTenfoldCostAndRefusedWhenTooPoor()
    {
        StartGame();
        // The first press pays 100, leaving 50, and raises the next cost to 1000, so the second
        // press is refused.
        Status.currency = 150;
        Do("press Upgrade Spawn Speed", "press Upgrade Spawn Speed");
        Assert.Equal(new[] { 7.5f, 1000, 50 }, new[] { Status.spawnTime, Status.spawnTimeUpgradeCost, Status.currency });
        Assert.Equal("7.5s > 7s", Object.FindObjectsOfType<Text>().Single(t => t.name == "Spawn Time").text);
    }

    [Fact]
    public void TheShopSellsBeingsOfUnlockedGenerationsAtADoublingCost()
    {
        StartGame();
        Status.highestGeneration = 4;
        // A high generation alone adds no Buy button. After a merge, Buy Gen 0 appears but Buy Gen
        // 1 does not.
        Assert.StartsWith("No button", Program.Run("press Buy Gen 0"));
        Drag(ClickCrate(), ClickCrate());
        Assert.StartsWith("No button", Program.Run("press Buy Gen 1"));
        // Of the 15, one purchase at 10 leaves 5 and doubles the cost to 20, so the second press
        // buys nothing. The upper bound allows for earnings.
        Status.currency = 15;
        Do("press Buy Gen 0", "press Buy Gen 0");
        Assert.Equal(new[] { 0, 1 }, Beings.Select(b => b.generation).OrderBy(g => g));
        Assert.Equal(20, Status.generationCost[0]);
        Assert.InRange(Status.currency, 5, 8);
    }

    [Fact]
    public void ShopInfoAndUpgradesButtonsSlideTheirPanelsInAndOut()
    {
        StartGame();
        // Each panel rests at its hidden height: 10 for Shop and Info, -10 for Upgrades. One press
        // slides it to 0 within a second, and a second press slides it back.
        var panels = new (string Button, Component Panel, float Hidden)[] {
            ("Shop", Object.FindObjectOfType<SpawnShopUI>(), 10), ("Info", Object.FindObjectOfType<GenInfoUI>(), 10), ("Upgrades", Object.FindObjectOfType<UpgradesUI>(), -10) };
        foreach (var (button, panel, hidden) in panels)
        {
            Assert.Equal(hidden, panel.transform.position.y);
            Do("press " + button, "wait 1");
            Assert.Equal(0, panel.transform.position.y);
            Do("press " + button, "wait 1");
            Assert.Equal(hidden, panel.transform.position.y);
        }
    }

    [Fact]
    public void EscapeSavesAndQuitsAndGeneration11DeletesTheSaveAndQuits()
    {
        StartGame();
        Do("key Escape");
        Assert.True(File.Exists(SaveFile));
        Assert.True(Host.QuitRequested);

        Host.LoadScene("Menu");
        StartGame();
        // Merging two generation-10 beings makes generation 11, which deletes the save file and
        // requests a quit.
        var being = Spawn(10);
        var other = Spawn(10);
        Do("wait 3");
        Drag(being, other);
        Assert.False(File.Exists(SaveFile));
        Assert.True(Host.QuitRequested);
    }

    [Fact]
    public void SpriteIndexFollowsTheStrongestStatsAndStaysOnceChosen()
    {
        StartGame();
        // Each tuple is strength, speed, luck and the expected sprite index: one strongest stat
        // gives 1, 3 or 5, two tied give 2, 4 or 6, and three equal stats give 0.
        var cases = new[] { (2, 0, 0, 1), (0, 2, 0, 3), (0, 0, 2, 5), (1, 1, 0, 2), (0, 1, 1, 4), (1, 0, 1, 6), (1, 1, 1, 0) };
        for (var gen = 1; gen <= cases.Length; gen++)
        {
            var (strength, speed, luck, sprite) = cases[gen - 1];
            Status.SetGenStat(gen, 0, strength);
            Status.SetGenStat(gen, 1, speed);
            Status.SetGenStat(gen, 2, luck);
            Assert.Equal(sprite, Status.getGenSpriteIndex(gen));
        }
        // Raising luck afterwards leaves generation 1 on index 1, because the index is kept once
        // it has been chosen.
        Status.SetGenStat(1, 2, 9);
        Assert.Equal(1, Status.getGenSpriteIndex(1));
    }

    [Fact]
    public void ConvertTextNumberNamesEachRange()
    {
        Do("press Start");
        Assert.Equal(new[] { "999,999", "1.00 M", "1.00 B", "1.00 T", "1.00 Q" },
            new[] { 999999f, 1e6f, 1e9f, 1e12f, 1e15f }.Select(Status.ConvertTextNumber));
    }

    [Fact]
    public void ASaveFileHoldingAnotherTypeIsRefused()
    {
        // The file holds a serialized List<int> instead of the game's data, and loading must throw
        // SerializationException.
        using (var stream = File.Create(SaveFile)) new BinaryFormatter().Serialize(stream, new List<int> { 1 });
        Assert.Throws<SerializationException>(() => SaveSystem.LoadData());
    }
}
