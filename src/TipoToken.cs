// Saved by number in the level files. Every value from PowerUp01 (7) on is a power-up: the code tests >= PowerUp01.
public enum TipoToken
{
    Token,
    LevelItem,
    Rock,
    Gate,
    Imp,
    Ice,
    PowerUp01 = 7,
    PowerUp02,
    PowerUp03A,
    PowerUp03B,
    PowerUp04
}
