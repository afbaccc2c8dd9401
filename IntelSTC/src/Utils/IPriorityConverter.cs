namespace Intel.STC.Utils
{
    /// <summary>
    /// Maps a priority to a queue index from 0 (served first) to PriorityCount - 1.
    /// </summary>
    public interface IPriorityConverter<P>
    {
        int Convert(P priority);
        int PriorityCount { get; }
    }
}
