/// <summary>
/// The languages the game's strings come in; NONE is no language chosen.
/// </summary>
public enum LanguageCode
{
    NONE,
    EN,
    KO
}
