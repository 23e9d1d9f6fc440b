namespace Flow.Shared.Utilities
{
    /// <summary>
    /// Program categories stored in the database, the codes of the output processing menu.
    /// </summary>
    public enum ProcessTypes
    {
        Voice = 2,
        Video = 3,
        Voip = 4
    }
}
