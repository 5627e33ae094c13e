using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>A battle through the scene table, and the board's types to set and read.</summary>
public abstract class BattleTest : Play
{
    protected GameLogic logic;
    protected Bejewed board;

    /// <summary>A battle outside the tutorial, the board settled.</summary>
    protected void Battle(int seed = 1, Action save = null)
    {
        PlayerPrefs.SetInt("GAME_VERSION", StaticData.GAME_VERSION);
        PlayerPrefs.SetInt("Match_Tutorial_On", 0);
        PlayerPrefs.SetInt("Charge_Tutorial_On", 0);
        StaticData.ActiveLanguage = LanguageType.English;
        save?.Invoke();
        UnityEngine.Random.InitState(seed);
        Run.Load("Game");
        Run.Wait(2f);
        logic = Camera.main.GetComponent<GameLogic>();
        board = Camera.main.GetComponent<Bejewed>();
    }

    protected byte[,] Types()
    {
        var t = new byte[Bejewed.boardWidth, Bejewed.boardHeight];
        for (int x = 0; x < Bejewed.boardWidth; x++)
            for (int y = 0; y < Bejewed.boardHeight; y++)
                t[x, y] = board.Tiles[x, y].type;
        return t;
    }

    /// <summary>Sets the board's types, rows from the top, one digit a tile.</summary>
    protected void SetBoard(params string[] rows)
    {
        for (int y = 0; y < rows.Length; y++)
            for (int x = 0; x < rows[y].Length; x++)
                board.Tiles[x, y].type = (byte)(rows[y][x] - '0');
    }

    protected static int Run3(byte[,] t, int x, int y)
    {
        int h = 1, v = 1;
        for (int i = x - 1; i >= 0 && t[i, y] == t[x, y]; i--) h++;
        for (int i = x + 1; i < t.GetLength(0) && t[i, y] == t[x, y]; i++) h++;
        for (int j = y - 1; j >= 0 && t[x, j] == t[x, y]; j--) v++;
        for (int j = y + 1; j < t.GetLength(1) && t[x, j] == t[x, y]; j++) v++;
        return Math.Max(h, v);
    }

    protected static bool AnyRun(byte[,] t)
    {
        for (int x = 0; x < t.GetLength(0); x++)
            for (int y = 0; y < t.GetLength(1); y++)
                if (Run3(t, x, y) >= 3) return true;
        return false;
    }

    /// <summary>Adjacent swaps that make a run of three, or that make none.</summary>
    protected static IEnumerable<(int x1, int y1, int x2, int y2)> Swaps(byte[,] t, bool matching)
    {
        for (int x = 0; x < t.GetLength(0); x++)
            for (int y = 0; y < t.GetLength(1); y++)
                foreach (var (dx, dy) in new[] { (1, 0), (0, 1) })
                {
                    int x2 = x + dx, y2 = y + dy;
                    if (x2 >= t.GetLength(0) || y2 >= t.GetLength(1) || t[x, y] == t[x2, y2]) continue;
                    var c = (byte[,])t.Clone();
                    (c[x, y], c[x2, y2]) = (c[x2, y2], c[x, y]);
                    if ((Run3(c, x, y) >= 3 || Run3(c, x2, y2) >= 3) == matching) yield return (x, y, x2, y2);
                }
    }

    /// <summary>A board with no run (four types in diagonals) where moving the tile at (k, 3) up
    /// into row 2 makes a row of `length` of the type (rocks unless told), and with `cross` also a column of three.</summary>
    protected (int x, int y) RockRun(int length, bool cross, byte type = 6)
    {
        byte[] types = new byte[] { 0, 1, 3, 4, 6 }.Where(t => t != type).Take(4).ToArray();
        for (int x = 0; x < 6; x++)
            for (int y = 0; y < 6; y++)
                board.Tiles[x, y].type = types[(x + 2 * y) % 4];
        int k = length / 2;
        for (int x = 0; x < length; x++) if (x != k) board.Tiles[x, 2].type = type;
        board.Tiles[k, 3].type = type;
        if (cross) { board.Tiles[k, 0].type = type; board.Tiles[k, 1].type = type; }
        Assert.False(AnyRun(Types()));
        return (k, 3);
    }

    /// <summary>Makes a run of three of the type with a swap.</summary>
    protected void Match(byte type)
    {
        var (x, y) = RockRun(3, false, type);
        Run.Swap(x, y, x, y - 1);
    }

    protected void UntilFighting() => WaitFor(() => { Run.Wait(0.1f); return logic.currentState == (int)GameLogic.PlayerState.Fighting; }, 20f);
}
