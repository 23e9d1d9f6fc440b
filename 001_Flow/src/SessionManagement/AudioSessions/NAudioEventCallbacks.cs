/*
 * Holds one tracked playback session's identity and codes, and turns its state and disconnect
 * events into calls of SessionEndedCallback with the session key and a code. The code is the known
 * output mode on activation, -1 on inactivity, and int.MaxValue on expiry or disconnection.
 */
using System;
using Flow.AdvController;
using NAudio.CoreAudioApi;
using NAudio.CoreAudioApi.Interfaces;

namespace Flow.SessionManagement.AudioSessions
{
    /// <summary>
    /// The state of one tracked session, and the receiver of its events.
    /// </summary>
    public class NAudioEventCallbacks : IAudioSessionEventsHandler
    {
        public int processId;
        public string key;
        public string processName;
        public string webUrl;
        public string youtubeCategory;
        public AudioSessionControl audioSession;
        /// <summary>
        /// Must be set before any event arrives, or the handlers throw.
        /// </summary>
        public Action<string, int> SessionEndedCallback;
        public int outputMode = -1;
        public int programType = -1;

        /// <summary>
        /// Reads the process's category into programType; it is the output mode, -1 when unknown.
        /// </summary>
        public int GetOutputMode()
        {
            // Queries the database on each call; gives -1 when the process is unknown or has no
            // category.
            programType = new AppChecker().GetCategory(processName);
            return programType;
        }

        public void OnStateChanged(AudioSessionState state)
        {
            switch (state)
            {
                case AudioSessionState.AudioSessionStateActive:
                    // An activation while the mode is still unknown reports nothing.
                    if (outputMode != -1)
                    {
                        SessionEndedCallback(key, outputMode);
                    }
                    break;
                case AudioSessionState.AudioSessionStateInactive:
                    SessionEndedCallback(key, -1);
                    break;
                case AudioSessionState.AudioSessionStateExpired:
                    SessionEndedCallback(key, int.MaxValue);
                    break;
            }
        }

        public void OnSessionDisconnected(AudioSessionDisconnectReason disconnectReason)
        {
            SessionEndedCallback(key, int.MaxValue);
        }
    }
}
