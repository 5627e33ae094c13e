using UnityEngine;

/// <summary>
/// A board cell: its place (x, y), its type (TileType, 10 wild, 11 amber spirit), and the state
/// Bejewed keeps while it moves, is checked and blows up. MoveTo is the world point it slides to.
/// </summary>
public class Tile : MonoBehaviour
{
    public byte x;
    public byte y;
    public byte type;
    public bool move;
    public bool check;
    public bool boom;
    public bool isWild;
    public bool horizontalBonus;
    public bool verticalBonus;
    public bool bombBonus;
    public Vector2 MoveTo;
    public GameObject theBlinker;
}
