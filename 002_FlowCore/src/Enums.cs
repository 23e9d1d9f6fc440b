namespace Flow.Core;

/// <summary>
/// Members take values 0, 1, 2 in order; reordering changes stored numbers.
/// </summary>
public enum MatchMode { All, Weekday, Hl }
public enum CurveMode { IsoDelta, ThetaBalance }
/// <summary>Where the local API's broker link is right now, for the title bar.</summary>
public enum LinkStatus { Disconnected, Connecting, Connected, Unauthorised }
/// <summary>Overall riskiness of an account against its prop plan.</summary>
public enum PropStatus { OnTrack, Caution, Danger, Passed, Breached }
