/// <summary>
/// Two values, Indo and Vindo, numbered 0 and 1 in declaration order.
/// </summary>
public enum GlowStatus
{
    Indo,
    Vindo
}
