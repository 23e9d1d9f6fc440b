using Flow.SessionManagement.AudioSessions;
using Flow.SessionManagement.RecordingSessions;

namespace Flow.SessionManagement
{
    /// <summary>
    /// Holds the playback and the recording session monitors.
    /// </summary>
    public class SessionManager
    {
        public AudioSessionNotifications audioSessions = new AudioSessionNotifications();
        public RecordSessionNotifications recordSessions = new RecordSessionNotifications();
    }
}
