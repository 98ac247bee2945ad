/// <summary>
/// Six publisher values, GarriTix first, numbered 0 to 5 in declaration order.
/// </summary>
public enum Publisher
{
    GarriTix,
    IOS,
    AndroidGoogle,
    WindowsStore,
    MacAppStore,
    MacGameStore
}
