/// <summary>
/// Two kinds, Objetive and LevelItem, numbered 0 and 1 in declaration order.
/// </summary>
public enum ObjectiveType
{
    Objetive,
    LevelItem
}
