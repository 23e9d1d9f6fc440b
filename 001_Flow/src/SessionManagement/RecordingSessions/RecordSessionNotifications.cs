/*
 * Keeps a list of capture endpoints and their audio sessions so it can tell whether a VoIP program
 * is recording. ResetRecordingSessionMonitoring rebuilds both lists from the supported capture
 * endpoints, SetupCallbackForNewEndpoint adds one endpoint, and each monitored endpoint's
 * session-created event appends new sessions. IsVoipCallInProgress scans the list and asks the
 * database for each active session's program category. All list access goes through one lock.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Flow.AdvController;
using Flow.Core;
using Flow.Core.Utilities;
using Flow.Shared.Utilities;
using NAudio.CoreAudioApi;
using NAudio.CoreAudioApi.Interfaces;

namespace Flow.SessionManagement.RecordingSessions
{
    /// <summary>
    /// Tracks the sessions of the supported capture endpoints, to tell whether a VoIP call is in
    /// progress.
    /// </summary>
    public class RecordSessionNotifications
    {
        /// <summary>
        /// States of the capture endpoints that the next reset monitors.
        /// </summary>
        public static DeviceState enumerateState = DeviceState.Active;

        /// <summary>
        /// Guards endpoints and sessions across the reset, the added endpoint, the event handler
        /// and the property.
        /// </summary>
        readonly object sync = new object();
        readonly List<MMDevice> endpoints = new List<MMDevice>();
        /// <summary>
        /// Sessions stay here until the next reset, ended ones included; only their state decides
        /// whether they count.
        /// </summary>
        readonly List<AudioSessionControl> sessions = new List<AudioSessionControl>();
        readonly AppChecker appChecker = new AppChecker();

        /// <summary>
        /// Drops the tracked endpoints and sessions, and subscribes again to the supported capture
        /// endpoints in enumerateState.
        /// </summary>
        public void ResetRecordingSessionMonitoring()
        {
            lock (sync)
            {
                foreach (MMDevice endpoint in endpoints)
                {
                    // Unsubscribing first keeps old endpoints from adding sessions after the lists
                    // are cleared.
                    endpoint.AudioSessionManager.OnSessionCreated -= OnSessionCreated;
                }
                endpoints.Clear();
                sessions.Clear();
                try
                {
                    using (MMDeviceEnumerator enumerator = new MMDeviceEnumerator())
                    {
                        foreach (MMDevice device in enumerator.EnumerateAudioEndPoints(DataFlow.Capture, enumerateState))
                        {
                            // Skips endpoints that are not capture, have no or an unsupported form
                            // factor, or can't be looked up.
                            if (!SharedUtils.IsUnsupportedEndpoint(false, device.ID))
                            {
                                Monitor(device);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // An exception ends the enumeration; endpoints monitored before it stay
                    // monitored.
                    FlowLog.Log("Flow.RecordSessionNotifications.ResetRecordingSessionMonitoring", Severity.Error, ex);
                }
                // A non-default enumerateState therefore applies to one reset only.
                enumerateState = DeviceState.Active;
            }
        }

        public void SetupCallbackForNewEndpoint(string deviceId)
        {
            lock (sync)
            {
                try
                {
                    using (MMDeviceEnumerator enumerator = new MMDeviceEnumerator())
                    {
                        // The device is not checked for support here; a failed lookup is logged
                        // and nothing is added.
                        Monitor(enumerator.GetDevice(deviceId));
                    }
                }
                catch (Exception ex)
                {
                    FlowLog.Log("Flow.RecordSessionNotifications.SetupCallbackForNewEndpoint", Severity.Error, ex);
                }
            }
        }

        /// <summary>
        /// True while a tracked capture session of a VoIP program is active.
        /// </summary>
        public bool IsVoipCallInProgress
        {
            get
            {
                lock (sync)
                {
                    return sessions.Any(session => session.State == AudioSessionState.AudioSessionStateActive && IsVoip(session));
                }
            }
        }

        bool IsVoip(AudioSessionControl session)
        {
            try
            {
                // Lower-cased, so process names in the database must be stored in lower case to
                // match.
                string processName = Process.GetProcessById((int)session.GetProcessID).ProcessName.ToLower();
                // VoIP is category 4; the user's choice overrides the server's category.
                return appChecker.GetCategory(processName) == (int)ProcessTypes.Voip;
            }
            catch (Exception)
            {
                // The process has ended.
                return false;
            }
        }

        void Monitor(MMDevice device)
        {
            device.AudioSessionManager.RefreshSessions();
            // Existing sessions are taken in at subscription; later ones arrive through
            // OnSessionCreated.
            for (int i = 0; i < device.AudioSessionManager.Sessions.Count; i++)
            {
                sessions.Add(device.AudioSessionManager.Sessions[i]);
            }
            device.AudioSessionManager.OnSessionCreated += OnSessionCreated;
            endpoints.Add(device);
            FlowLog.Log("Flow.RecordSessionNotifications.Monitor", Severity.Info, "Callbacks added for: " + device.FriendlyName);
        }

        void OnSessionCreated(object sender, IAudioSessionControl newSession)
        {
            lock (sync)
            {
                sessions.Add(new AudioSessionControl(newSession));
            }
        }
    }
}
