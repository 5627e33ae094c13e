/// <summary>
/// The hero sprite shown while walking; stored as a byte in MovementPoints. Backward walks up the
/// screen.
/// </summary>
public enum HeroDirection : byte
{
    Idle,
    Forward,
    Backward,
    Left,
    Right
}
