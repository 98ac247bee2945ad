/// <summary>
/// Four directions, Left, Right, Up and Down, numbered 0 to 3 in order.
/// </summary>
public enum HintArrowDirection
{
    Left,
    Right,
    Up,
    Down
}
