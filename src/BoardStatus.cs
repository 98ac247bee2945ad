/// <summary>
/// Board states, from showing and playing to the completion outcomes.
/// </summary>
public enum BoardStatus
{
    bsShowing,
    bsPlaying,
    bsCompletedWaitFinish,
    bsCompleted,
    bsNotCompleted
}
