/// <summary>
/// The kinds of gumball reward.
/// </summary>
public enum RewardType
{
    Character,
    Clothes,
    Background,
    PowerUp
}
