/// <summary>
/// Objective kinds: six board-element kinds, then five numbered token kinds.
/// </summary>
public enum BoardObjectiveType
{
    Gate,
    Web,
    Rock,
    Imp,
    Metal,
    GoldenTile,
    Token1,
    Token2,
    Token3,
    Token4,
    Token5
}
