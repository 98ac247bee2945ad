/// <summary>
/// Selectable languages; AutoDetect is zero, the default value.
/// </summary>
public enum GameLanguage
{
    AutoDetect,
    English,
    Frech,
    German,
    Portuguese,
    Spanish,
    Italian,
    Dutch,
    Polish,
    Czech,
    Russian
}
