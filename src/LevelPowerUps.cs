// Saved by number; the first six are the power-up bar's buttons, in its order.
public enum LevelPowerUps
{
    Wand,
    Torch,
    Stake,
    Whirlwind,
    Hammer,
    Lightning,
    Swap
}
