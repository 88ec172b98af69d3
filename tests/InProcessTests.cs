// Tests that run the game's code in this process: the paid purchase (only a test's own call makes
// the store pay), spawn weights and hex maths. One class, so they never run side by side.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

public class InProcessTests
{
    [Fact]
    public void APaidPurchaseRemovesAdsAndTheBannerClosesTheShopAndIsKept()
    {
        var game = new GameProcess().Board(GameProcess.OnePair).Remote("{\"enabled_shop\": true}");
        // Application.persistentDataPath reads this variable, so saves and PlayerPrefs written by
        // this in-process run land in game.Data, the same folder the later game.Run uses.
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", game.Data);
        Environment.SetEnvironmentVariable("REMOTE_CONFIG_FILE", Path.Combine(game.Data, "remote.json"));
        // Debug.Log writes to Console, so redirecting Console captures the purchase and banner
        // lines checked below. The finally block restores the real writer even if a click throws,
        // so later tests don't write into this StringWriter.
        var log = new StringWriter();
        var console = Console.Out;
        Console.SetOut(log);
        try
        {
            Scenes.Build("game");
            Frames(10);
            Click("ShopButton");
            // Must come before the BuyNoAds click, because only this call makes the store pay;
            // without it the purchase fails as in the unpaid shop test.
            StoreStandIn.PayNextPurchase();
            Click("BuyNoAds");
        }
        finally
        {
            Console.SetOut(console);
        }
        Assert.Contains("purchase success ads.remove", log.ToString());
        Assert.Contains("at Bottom: gone", log.ToString());
        Assert.False(Scenes.Popups.Single(p => p.name == "Shop").gameObject.activeSelf);
        // A fresh run on the same data folder, so this check depends on the purchase having been
        // kept on disk.
        Assert.DoesNotContain("test device", game.Run("wait 1"));
    }

    private static void Frames(int count)
    {
        for (int i = 0; i < count; i++)
            EngineLoop.Frame();
    }

    private static void Click(string name)
    {
        // Single throws when no active object, or more than one, has the name, so a hidden or
        // duplicated button fails the test here. The click goes through EngineLoop.Run, then 50
        // frames pass before the caller checks anything.
        var button = EngineLoop.AllObjects.Single(o => o.name == name && o.activeInHierarchy).GetComponent<Button>();
        EngineLoop.Run(() => button.onClick.Invoke());
        Frames(50);
    }

    [Fact]
    public void SpawnsFollowTheHalvingWeights()
    {
        var strategy = new SpawnStrategy();
        strategy.Init(6, 5);
        var picks = Enumerable.Range(0, 2000).Select(_ => strategy.GetRandomColor()).ToList();
        // Weights halve per colour: total = 1 + 1/2 + … + 1/32 = 63/32 ≈ 1.969. Colour 0 is
        // expected at ≈ 0.508 and colour 5 at ≈ 0.016, each within ±0.01, which is ±20 of the 2000
        // picks.
        float total = Enumerable.Range(0, 6).Sum(i => 1f / (1 << i));
        for (int i = 0; i < 6; i++)
            Assert.InRange(picks.Count(p => p == i) / 2000f, 1f / (1 << i) / total - 0.01f, 1f / (1 << i) / total + 0.01f);
    }

    [Fact]
    public void EachStepCountsTheCellsThatStayAndARestoredStateKeepsTheCounters()
    {
        var strategy = new SpawnStrategy();
        strategy.Init(3, 2);
        // Three clean cells of colour 0 and one dirty cell of colour 1 give counters {3, 0, 0}, so
        // only the cells whose bubble is not dirty are counted.
        strategy.InitStep(new List<HexCell> { Cell(0, false), Cell(0, false), Cell(0, false), Cell(1, true) });
        var state = strategy.GetState();
        Assert.Equal(new[] { 3, 0, 0 }, state.Counters.Select(c => c.Value));
        Assert.NotEqual(0, strategy.GetRandomColor());

        var restored = new SpawnStrategy();
        // The state from GetState alone must rebuild an equal strategy: the same counters and a
        // MaxColorIndex of 2, with no Init call on the restored one.
        restored.RestoreState(strategy.GetState());
        Assert.Equal(strategy.GetState().Counters.Select(c => c.Value), restored.GetState().Counters.Select(c => c.Value));
        Assert.Equal(2, restored.GetState().MaxColorIndex);
    }

    private static HexCell Cell(int colorIndex, bool dirty)
    {
        var gameObject = new GameObject("cell");
        gameObject.SetActive(false);
        var cell = gameObject.AddComponent<HexCell>();
        cell.colorIndex = colorIndex;
        cell.containedBubble = gameObject.AddComponent<Bubble>();
        cell.containedBubble.isDirty = dirty;
        return cell;
    }

    [Fact]
    public void HexMathsRoundTripsFindsTheNearestCellAndNumbersDouble()
    {
        const float side = 166.5f;
        for (int i = 0; i < 5; i++)
        {
            for (int j = 0; j < 5; j++)
            {
                var axial = HexHelper.offsetToAxial(new Vector2(i, j));
                Assert.Equal(new Vector2(i, j), HexHelper.axialToOffset(axial));
                // A point shifted by 0.4 side right and 0.4 side down from a cell's centre still
                // maps back to that cell, so screenToAxial rounds to the nearest centre.
                Assert.Equal(axial, HexHelper.screenToAxial(HexHelper.axialToScreen(axial, side) + new Vector2(0.4f, -0.4f) * side, side));
                var neighbours = HexHelper.getNeighbors(axial);
                Assert.Equal(6, neighbours.Distinct().Count());
                // Neighbour centres are side·√3 apart: 166.5 × 1.732 ≈ 288.4, inside the 288–289
                // range.
                Assert.All(neighbours, n => Assert.InRange((HexHelper.axialToScreen(n, side) - HexHelper.axialToScreen(axial, side)).magnitude, 288f, 289f));
            }
        }
        // Each index doubles the number: index 3 gives 16 and 16 gives back 3. Number 0 maps to
        // index 0.
        Assert.Equal(16, HexHelper.IndexToNumber(3));
        Assert.Equal(3, HexHelper.NumberToIndex(16));
        Assert.Equal(0, HexHelper.NumberToIndex(0));
    }
}
