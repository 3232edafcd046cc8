/// <summary>
/// Character ids, in the order of GameManager.GetCharacterName.
/// </summary>
public enum CharactersType
{
    Tom = 0,
    Angela = 1,
    Ben = 2,
    Hank = 3,
    Ginger = 4
}
