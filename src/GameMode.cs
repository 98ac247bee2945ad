// formGameMode indexes its toggles by the number: Group[0] challenge, Group[1] relaxed.
public enum GameMode
{
    gmChallenge,
    gmRelaxed
}
