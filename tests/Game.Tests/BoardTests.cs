/*
 * Drives a 6×6 board in a battle and checks its behaviour: the dealt board, swaps that match or
 * slide back, runs of three to five and crossing runs, cascades, the idle hint, the banana bomb,
 * trail pooling and MoveCounter's per-round tallies. Most tests call Battle() first, act through
 * Run (Swap, Wait, Tap, TapScreen), then read board.Tiles[x, y] and the type grid from Types().
 * MoveCounter's dictionaries and StaticData's counters persist between tests, so tests clear or
 * snapshot them before acting and compare afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class BoardTests : BattleTest
{
    [Fact]
    public void TheBattleStartsWithAFullBoardAndNoReadyMatch()
    {
        Battle();
        Assert.Same(logic, board.theGameLogic);
        Assert.False(AnyRun(Types()));
        // Visits all 36 cells: i % 6 is the column x and i / 6 the row y, so i = 13 reads Tiles[1,
        // 2].
        Assert.All(Enumerable.Range(0, 36).Select(i => board.Tiles[i % 6, i / 6]), t =>
        {
            // Each tile must be at rest, with move false and its transform within three decimal
            // places of its MoveTo target.
            Assert.False(t.move);
            Assert.Equal(t.MoveTo.x, t.transform.position.x, 3);
            Assert.Equal(t.MoveTo.y, t.transform.position.y, 3);
        });
    }

    [Fact]
    public void AMatchingSwapClearsTheRunAndTheBoardRefills()
    {
        Battle();
        int matches = 0;
        // The check below needs only one OnMatch call, so further matches in the same swap do not
        // fail it.
        board.OnMatch += () => matches++;
        // First() throws if the dealt board has no run-making swap, so the test depends on the
        // deal offering at least one.
        var (x1, y1, x2, y2) = Swaps(Types(), true).First();
        var moved = board.Tiles[x1, y1];
        Run.Swap(x1, y1, x2, y2);
        Run.Wait(3f);
        Assert.True(matches >= 1);
        // Uses Unity's bool conversion on the tile component, so this passes only once the tile
        // swapped into the run has been destroyed.
        Assert.False(moved);
        Assert.False(AnyRun(Types()));
        // Every cell must hold a tile again once the clear and refill are done.
        Assert.All(Enumerable.Range(0, 36), i => Assert.NotNull(board.Tiles[i % 6, i / 6]));
    }

    [Fact]
    public void ASwapThatMakesNothingSlidesBack()
    {
        Battle();
        var before = Types();
        var (x1, y1, x2, y2) = Swaps(before, false).First();
        Run.Swap(x1, y1, x2, y2);
        Run.Wait(2f);
        // The grids are compared element by element, so a swap that slid back must leave every
        // type where it was.
        Assert.Equal(before, Types());
        // One swapped tile back on its MoveTo target shows that the slide-back has finished, not
        // merely started.
        Assert.Equal(board.Tiles[x1, y1].MoveTo.x, board.Tiles[x1, y1].transform.position.x, 3);
    }

    /// <summary>
    /// Each case is (run length, whether a crossing run is added, least count of type-6 tiles
    /// cleared); the crossing case asks for five from a run of three, so the crossing run's tiles
    /// must count too.
    /// </summary>
    [Theory]
    [InlineData(3, false, 3)]
    [InlineData(4, false, 4)]
    [InlineData(5, false, 5)]
    [InlineData(3, true, 5)]
    public void RunsAndCrossingRunsAreClearedWhole(int length, bool cross, int cleared)
    {
        Battle();
        // The returned cell, swapped with (x, y - 1), completes the prepared run.
        var (x, y) = RockRun(length, cross);
        // Cleared so that MatchesByTile[6] counts only this swap's tiles.
        MoveCounter.MatchesByTile.Clear();
        MoveCounter.FinalResultsList.Clear();
        // These totals persist between tests, so they are snapshotted and the asserts only ask
        // them to grow.
        int fours = StaticData.NumberOf4Matches, fives = StaticData.NumberOf5OrMoreMatches;
        Run.Swap(x, y, x, y - 1);
        Run.Wait(2f);
        Assert.True(MoveCounter.MatchesByTile[6] >= cleared);
        Assert.True(logic.SessionRock > 0);
        // Only the length-4 and length-5 cases expect a counter to rise; the length-3 cases check
        // neither.
        if (length == 4) Assert.True(StaticData.NumberOf4Matches > fours);
        if (length == 5) Assert.True(StaticData.NumberOf5OrMoreMatches > fives);
        Assert.False(AnyRun(Types()));
    }

    [Fact]
    public void ACascadeClearsTheRunsTheFallMakes()
    {
        Battle();
        // Swapping (0,5) and (1,5) makes a column of three 5s in column 1; the rock above them
        // falls into row 5 beside two rocks.
        byte[] types = { 0, 1, 3, 4 };
        // Fills cell (x, y) with types[(x + 2y) % 4]: (0,0) is 0, (1,0) is 1 and (0,1) is 3, so
        // row neighbours always differ and a column repeats only every second cell, leaving no run
        // of three.
        for (int x = 0; x < 6; x++)
            for (int y = 0; y < 6; y++)
                board.Tiles[x, y].type = types[(x + 2 * y) % 4];
        board.Tiles[1, 3].type = 5; board.Tiles[1, 4].type = 5; board.Tiles[0, 5].type = 5;
        board.Tiles[1, 5].type = 6; board.Tiles[2, 5].type = 6; board.Tiles[1, 2].type = 6;
        // The hand-placed 5s and 6s must not yet form a run, or the swap below would not be what
        // clears them.
        Assert.False(AnyRun(Types()));
        MoveCounter.MatchesByTile.Clear();
        MoveCounter.FinalResultsList.Clear();
        Run.Swap(0, 5, 1, 5);
        Run.Wait(3f);
        // A round's results move the counts into the totals.
        int Matched(int type) => MoveCounter.MatchesByTile.GetValueOrDefault(type) + MoveCounter.FinalResultsList.GetValueOrDefault(type);
        Assert.True(Matched(5) >= 3);
        Assert.True(Matched(6) >= 3);
        Assert.False(AnyRun(Types()));
    }

    [Fact]
    public void AfterFourIdleSecondsOneValidSwapIsShown()
    {
        Battle();
        // Waits past the four idle seconds before looking for hinted tiles.
        Run.Wait(4.5f);
        var blinking = Enumerable.Range(0, 36).Select(i => board.Tiles[i % 6, i / 6]).Where(t => t.theBlinker != null).ToList();
        // A tile is hinted when its theBlinker is set, and exactly two must be.
        Assert.Equal(2, blinking.Count);
        var t = Types();
        (t[blinking[0].x, blinking[0].y], t[blinking[1].x, blinking[1].y]) = (t[blinking[1].x, blinking[1].y], t[blinking[0].x, blinking[0].y]);
        Assert.True(AnyRun(t));
    }

    [Fact]
    public void WithNoMoveLeftTheBananaBombClearsTheTappedType()
    {
        Battle();
        // Cell (2,2) holds a 3 whichever way these strings map to the grid, and the board holds
        // seven 3s in all, which is the source of the >= 7 asserted below.
        SetBoard("012340",
                 "340123",
                 "123401",
                 "401234",
                 "234012",
                 "012340");
        Assert.Empty(Swaps(Types(), true));
        // With no move left, the bomb must be armed without a tap after half a second.
        Run.Wait(0.5f);
        Assert.True(board.DestroyAllSelected);
        Run.TapScreen(Camera.main.WorldToScreenPoint(board.Tiles[2, 2].transform.position));
        Run.Wait(2f);
        Assert.False(board.DestroyAllSelected);
        Assert.True(MoveCounter.MatchesByTile[3] >= 7);
    }

    [Fact]
    public void ClearingMoreTilesThanTheTrailPoolHoldsSendsATrailForEach()
    {
        Battle();
        // Fills all 36 cells with type 6.
        SetBoard("666666", "666666", "666666", "666666", "666666", "666666");
        int rock = logic.SessionRock;
        board.DestroyAllOf(6);
        Run.Wait(3f);
        Assert.True(logic.SessionRock > rock);
        // One trail a rock: the sixteen pooled ones and twenty more, all back in the pool.
        Assert.Equal(36, Camera.main.GetComponent<TrailController>().UnusedTrails.Count);
    }

    [Fact]
    public void EachRoundCountsItsMatchesOnce()
    {
        // Needs no battle: MoveCounter is driven directly.
        MoveCounter.MatchesByTile.Clear();
        MoveCounter.FinalResultsList.Clear();
        MoveCounter.StartTimer();
        // Records three tiles of type 6, as the FinalResultsList[6] check below confirms.
        MoveCounter.AddTiles(3, 6);
        int total = MoveCounter.TotalMatched;
        MoveCounter.GetRoundResults();
        MoveCounter.GetRoundResults();
        // The second GetRoundResults must add nothing, so TotalMatched grows by exactly 3.
        Assert.Equal(total + 3, MoveCounter.TotalMatched);
        Assert.Equal(3, MoveCounter.FinalResultsList[6]);
    }

    [Fact]
    public void TheBananaBombFillsWithMatchesFiresOnTapAndEmpties()
    {
        Battle();
        // Reads the private bananaProgress field by reflection; it is unboxed as a byte below.
        var bomb = typeof(GameLogic).GetField("bananaProgress", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
        // The charge needed grows with the saved PlayerRank: rank 0 needs 10, rank 2 needs 12.
        int needed = 10 + PlayerPrefs.GetInt("PlayerRank", 0);
        // A tap before the charge is full must leave the bomb unarmed.
        Run.Tap("BananaBomb");
        Assert.False(board.DestroyAllSelected);
        for (int i = 0; i < needed; i++)
            logic.destroyedTiles(new int[12]);
        Run.Tap("BananaBomb");
        Assert.True(board.DestroyAllSelected);
        Run.TapScreen(Camera.main.WorldToScreenPoint(board.Tiles[0, 0].transform.position));
        Run.Wait(1f);
        // Firing must drop the progress back below the threshold.
        Assert.True((byte)bomb.GetValue(logic) < needed);
        // With the charge spent, another tap must not arm the bomb.
        Run.Tap("BananaBomb");
        Assert.False(board.DestroyAllSelected);
    }
}
