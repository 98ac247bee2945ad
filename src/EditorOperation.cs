/// <summary>
/// Editor operations; the first value, CreateTab, is zero and the default.
/// </summary>
public enum EditorOperation
{
    CreateTab,
    Gold,
    Metal,
    Web,
    Rock,
    Gate,
    Imp,
    Ice,
    NoSpawn,
    EmptyAtStart,
    PowerUp1,
    PowerUp3a,
    PowerUp3b,
    PowerUp4,
    LevelItem
}
