/// <summary>
/// Two values, None (0) and Web (1), in declaration order.
/// </summary>
public enum TabObstacle
{
    None,
    Web
}
