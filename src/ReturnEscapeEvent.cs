/// <summary>
/// Set by Main when Escape or Return is pressed and the top dialog has no button wired for it.
/// </summary>
public static class ReturnEscapeEvent
{
    public static bool EscapePressed;
    public static bool OkPressed;
}
