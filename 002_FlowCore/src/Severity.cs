namespace Flow.Core
{
    /// <summary>
    /// How serious a FlowLog line is; Info, Error and Err are the short names callers also use.
    /// </summary>
    public enum Severity
    {
        VERBOSE,
        INFORMATION,
        Note,
        ERROR,
        FATALERROR,
        Info = INFORMATION,
        Error = ERROR,
        Err = ERROR
    }
}
