using UnityEngine;

/// <summary>
/// The dev menu's bot: while enabled it makes a matching swap on its own, MatchesPerSecond times a
/// second, whenever the board is still.
/// </summary>
public class AutoMatcher : MonoBehaviour
{
    public static bool IsEnabled;
    public float MatchesPerSecond = 1f;

    private Bejewed board;
    private float sinceLastMatch;

    public void Start()
    {
        board = GetComponent<Bejewed>();
    }

    public void Update()
    {
        sinceLastMatch += Time.deltaTime;
        if (!IsEnabled || MatchesPerSecond <= 0f || sinceLastMatch < 1f / MatchesPerSecond)
            return;
        if (!board.isReady || board.PendingAnimation || board.SwapInProgress || board.DestroyAllSelected)
            return;
        // Where a player's touches are refused (Bejewed.Update), the bot waits too: paused, held by
        // the match tutorial, or dead.
        var logic = board.theGameLogic;
        if (logic.OnPause || (!Bejewed.MatchingEnabled && StaticData.MatchTutorialEnabled) || logic.currentState == (int)GameLogic.PlayerState.Dead)
            return;
        if (MakeMatch())
            sinceLastMatch = 0f;
    }

    /// <summary>
    /// Tries each swap with the tile below and to the right, as the hint does, and plays the first
    /// that matches.
    /// </summary>
    private bool MakeMatch()
    {
        for (byte i = 0; i < Bejewed.boardWidth; i++)
            for (byte j = 0; j < Bejewed.boardHeight; j++)
            {
                if (j + 1 < Bejewed.boardHeight && Matches(board.Tiles[i, j], board.Tiles[i, j + 1]))
                    return Play(i, j, i, j + 1);
                if (i + 1 < Bejewed.boardWidth && Matches(board.Tiles[i, j], board.Tiles[i + 1, j]))
                    return Play(i, j, i + 1, j);
            }
        return false;
    }

    private bool Matches(Tile a, Tile b)
    {
        board.swapTiles(a, b, true);
        bool match = board.matchCheck(a, true) || board.matchCheck(b, true);
        board.swapTiles(a, b, true);
        return match;
    }

    private bool Play(int x1, int y1, int x2, int y2)
    {
        board.FirstTileSelect(x1, y1);
        board.SecondTileSelect(x2, y2);
        return true;
    }
}
