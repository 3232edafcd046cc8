/// <summary>
/// What a power-up piece or bonus button grants; None marks a normal cake piece.
/// </summary>
public enum PowerUps
{
    None,
    SuperJump,
    Invincibility,
    DoubleCoins
}
