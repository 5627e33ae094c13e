/*
 * Keeps static match statistics for a timed play session. AddTiles counts matches per tile id only
 * while the Timer runs. GetRoundResults folds those counts into FinalResultsList, zeroes them,
 * adds them to TotalMatched and measures the time since its previous call, and GetTotalResults
 * reports the merged totals. MatchesPerSecond therefore covers only rounds already collected by
 * GetRoundResults.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

internal static class MoveCounter {
    public static Dictionary<int, string> TileTypesById = new Dictionary<int, string>();
    public static int TotalMatched = 0;
    public static Dictionary<TileType, int> ChargesByType = new Dictionary<TileType, int>();
    
    public static int Tar = 0;
    public static int Rock = 0;

    public static Timer timer = new Timer();

    public static float MatchesPerSecond {
        // 120 matches over 60 timer seconds gives 2; while the timer still reads zero the divisor
        // is zero, giving infinity or NaN.
        get { return TotalMatched / (float)timer.Elapsed.TotalSeconds; }
    }

    public static TimeSpan elapsedTime {
        // Scales by the current Time.timeScale: 10 timer seconds at timeScale 0.5 read as 5
        // seconds.
        get { return TimeSpan.FromMilliseconds(timer.Elapsed.TotalMilliseconds * UnityEngine.Time.timeScale); }
    }

    public static void StartTimer() {
        // Timer.Start resets elapsed to zero, so each start begins a new count.
        timer.Start();
    }

    public static void AddTiles(int count, int TileType) {
        // Matches reported while the timer is stopped are dropped.
        if (timer.IsRunning) {
            if (!MatchesByTile.ContainsKey(TileType))
                MatchesByTile.Add(TileType, count);
            else MatchesByTile[TileType] += count;
        }
    }

    public static TimeSpan lastTime = TimeSpan.Zero;
    
    public static Dictionary<int, int> FinalResultsList = new Dictionary<int, int>();
    public static Dictionary<int, int> MatchesByTile = new Dictionary<int, int>();
    public static TimeSpan difference;

    public static void EndTimer() {
        timer.Stop();
    }

    public static string GetRoundResults() {
        int matches = 0;

        foreach (var pair in MatchesByTile.ToArray()) {
            matches += pair.Value;
            if (FinalResultsList.ContainsKey(pair.Key)) {
                FinalResultsList[pair.Key] += pair.Value;
                // Entries are zeroed after merging, so the next call adds only new matches.
                MatchesByTile[pair.Key] = 0;
            } else {
                FinalResultsList.Add(pair.Key, pair.Value);
                MatchesByTile[pair.Key] = 0;
            }
        }
        TotalMatched += matches;

        // Time since the previous call, or since the timer started for the first call.
        difference = timer.Elapsed - lastTime;
        lastTime = timer.Elapsed;

        StringBuilder sb = new StringBuilder();
        foreach (var tiles in MatchesByTile) {
            sb.Append(tiles.Value + " were  of type" + tiles.Key + ".\n");
        }
        return string.Format("The Player Matched {0}. in {1:mm\\:ss} seconds\nOut of Those, \n{2}", matches, difference, sb.ToString());
    }

    public static string GetTotalResults() {
        int totalMatches = 0;
        string TileMatchesCount = string.Empty;
        foreach (var record in FinalResultsList) {
            totalMatches += record.Value;
            TileMatchesCount += record.Value + " " + record.Key + "-tiles were matched.\n";
        }
        var elapsed = "after " + timer.Elapsed + " seconds ";
        return string.Format("The Player Matched {0}. {1}\nOut of Those, \n{2}", totalMatches, elapsed, TileMatchesCount);
    }

    public static void PostResultsToServer(int totalScore, TimeSpan time) {

    }
}
