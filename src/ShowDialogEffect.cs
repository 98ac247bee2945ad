/// <summary>
/// Two effects, Fade and Move, numbered 0 and 1 in declaration order.
/// </summary>
public enum ShowDialogEffect
{
    Fade,
    Move
}
