using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One row of the friends' leaderboard; IsPlayer marks the player's own row.
/// </summary>
public class LeaderboardEntry : MonoBehaviour
{
    public Text Name;
    public Text Score;
    public Image Icon;
    public Image EvenBackdrop;
    public bool IsPlayer;
}
