namespace Flow.Core
{
    /// <summary>
    /// Shared endpoint state; IsEndpointGui is set when the endpoint GUI hosts the library.
    /// </summary>
    public class AudioEndpointRepository
    {
        public static AudioEndpointRepository Instance { get; } = new AudioEndpointRepository();

        public bool IsEndpointGui { get; set; }
    }
}
