/// <summary>
/// Four directions, Left, Right, Up and Down, numbered 0 to 3 in order.
/// </summary>
public enum RockectDirection
{
    Left,
    Right,
    Up,
    Down
}
