/// <summary>
/// Four values, Level, LevelFormatted, Score and Gold, numbered 0 to 3 in order.
/// </summary>
public enum PlayerLabelInfo
{
    Level,
    LevelFormatted,
    Score,
    Gold
}
